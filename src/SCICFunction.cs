/*
 * Builds small HTML fragments for listing pages: a colored signup-status label from the signup
 * start and end dates and the current time, and image tags whose src starts with the configured
 * VirtualPath. Both image helpers read that setting again on each call through GetVirtualPath.
 */
using System;
using System.Configuration;

namespace BridaBex
{
	public class SCICFunction
	{
		public SCICFunction()
		{
		}
		public static string GetVirtualPath()
		{
			// The upper-cased value is joined directly to "SiteImages/..." in the image helpers,
			// so it needs its own trailing slash.
			return(BLFunction2.CheckNullToEmpty(System.Configuration.ConfigurationSettings.AppSettings["VirtualPath"]).ToUpper());
		}

         

        //是否顯示報名狀態
		public static string ShowBmStatus(string signup_time1,string signUp_time2,string Su_timeam1,string su_timeam2,string su_timepm1,string su_timepm2)
		{
			DateTime dtNow = System.DateTime.Now;
			string str_show="<font style='font-size: 12px; color: #FF0000;'>[正在報名]</font>";
             //若是星期六或日將不開放

            if (System.Enum.GetName(typeof(System.DayOfWeek), dtNow.DayOfWeek) == "Sunday" || System.Enum.GetName(typeof(System.DayOfWeek), dtNow.DayOfWeek) == "Saturday")
            {
                // Weekends only change the default label, so any earlier or later label returned
                // below still wins.
                str_show = "<font style='font-size: 12px; color: #666666;'>[暫停報名]</font>";
            }

            // An empty start date always gives the paused label, even on weekdays.
            if(signup_time1.Length>0)
			{
				DateTime time1=DateTime.Parse(signup_time1);

				if(dtNow<time1)
				{
                    return "<font style='font-size: 12px; color: #0000FF;'>[等待報名]</font>";
				}
				else
				{
                    if (signUp_time2.Length > 0)
                    {
                        DateTime time2 = DateTime.Parse(signUp_time2);
						//多加一天，報名日期才包含當天
                        if (dtNow <= time2.AddDays(1))
						{
							return str_show;
						}
						else
						{
							return "<font style='font-size: 12px; color: #000000;'>[報名結束]</font>";
						}
					}
					else
					{
						// With no end date the signup stays open for good once it has started.
						return str_show;
					}
				}
			}
			else
			{
                return "<font style='font-size: 12px; color: #666666;'>[暫停報名]</font>";
			}
		}

		//是否顯示ICBM教育品牌--只有在職訓練有
		public static string ShowICBMImage(string zzbm_bz)
		{
			// Only the exact, case-sensitive string "True" shows the image.
			if(zzbm_bz == "True")
			{				
				return ("<img src='" +SCICFunction.GetVirtualPath() + "SiteImages/ICBM_zzbm.gif' align='absMiddle'>");				
			}
			else
			{
				return ("");
			}
		}

		//是否顯示NEW圖示
		//當入力時間加上天數不早於現在時間,則顯示此圖示
		public static string  ShowNewImage(string Date,int DiffDay)
		{
			DateTime dtNow = System.DateTime.Now;

			// With DiffDay 7, an entry from 3 days ago gets the icon and one from 8 days ago gets
			// nothing.
			if(DateTime.Parse(Date).AddDays(DiffDay)>=dtNow)
			{
				return ("<img src='"+ SCICFunction.GetVirtualPath() +"SiteImages/Icon_new.gif' align='absMiddle'>");
			}
			else
			{
				return ("");
			}
		}
	}
}
