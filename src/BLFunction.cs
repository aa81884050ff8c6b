/*
 * Builds small HTML fragments for list pages from the current server time: a coloured
 * registration-status label, a self-registration icon and a "new" icon. Image paths are prefixed
 * with the VirtualPath app setting, which passes through BLFunction2.CheckNullToEmpty and is
 * upper-cased.
 */
using System;

namespace BridaBex
{
    /// <summary>
    /// BLFunction 的摘要说明。
    /// </summary>
    public class BLFunction
    {

        public BLFunction()
        {
        }
        /// <summary>
        /// 获取虚拟路径
        /// </summary>
        public static string GetVirtualPath()
        {
            string m_VirtualPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualPath"];
            return BridaBex.BLFunction2.CheckNullToEmpty(m_VirtualPath).ToUpper();
        }

        /// <summary>
        /// 判断报名状体
        /// </summary>
        public static string ShowBmStatus(string signup_time1,string signUp_time2,string Su_timeam1,string su_timeam2,string su_timepm1,string su_timepm2)
        {
            DateTime dtm=DateTime.Now;
            string strStatus="<font style='font-size: 12px; color: #FF0000;'>[正在报名]</font>";
            // On Saturday or Sunday the default red label becomes the grey paused label. This only
            // matters on the paths that return strStatus, so a start time still in the future
            // shows the blue waiting label on any day.
            if(dtm.DayOfWeek.ToString()=="Sunday" || dtm.DayOfWeek.ToString()=="Saturday")
            {
                strStatus="<font style='font-size: 12px; color: #666666;'>[暂停报名]</font>";
            }
            // An empty start time skips every date test and gives the grey paused label.
            // DateTime.Parse throws on text that is not a date, so callers must pass a parsable
            // time or an empty string.
            if (signup_time1.Length>0)
            {
                DateTime dtms1 = DateTime.Parse(signup_time1);
                if (dtm<dtms1)
                {
                    return "<font style='font-size: 12px; color: #0000FF;'>[等待报名]</font>"; 
                }

                if(signUp_time2.Length<=0)
                {
                    return strStatus; 
                }
                
                DateTime dtms2 = DateTime.Parse(signUp_time2);
                // Adding one day keeps the end day open: an end value at midnight keeps the red
                // label until midnight of the following day, which covers the whole end day.
                if(dtm<=dtms2.AddDays(1))
                {
                    return strStatus;   
                }

                // Once the current time is more than a day past the end value, the black ended
                // label is returned, whatever the weekday.
                return "<font style='font-size: 12px; color: #000000;'>[报名结束]</font>";  
            }

            return "<font style='font-size: 12px; color: #666666;'>[暂停报名]</font>";              
        }
        
        public static string ShowICBMImage(string zzbm_bz)
        {
            // The flag is compared with the exact string "True", the form bool.ToString produces;
            // "true" or "1" give no image.
            if(zzbm_bz=="True")
            {
                return "<img src='" + GetVirtualPath() + "SiteImages/ICBM_zzbm.gif' align='absMiddle'>";     
            }
            else
            {
                return "";    
            }
        }

        public static string ShowNewImage(string Date,int DiffDay)
        {
            DateTime dtm=DateTime.Now;
            // An item counts as new while its date plus DiffDay days is not earlier than now. With
            // DiffDay 3 the icon shows for three days after the item's time, and a DiffDay of 0 or
            // less hides it once that time has passed.
            if(DateTime.Parse(Date).AddDays(DiffDay)>=dtm)
            {
                return "<img src='" + GetVirtualPath() + "SiteImages/Icon_new.gif' align='absMiddle'>";     
            }
            else
            {
                return "";    
            }
        }
    }
}
