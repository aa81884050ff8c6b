<%@ Page Language="C#" CodeFile="Default.aspx.cs" Inherits="DefaultPage" %>
<%@ Register TagPrefix="be" Namespace="BridaBex" Assembly="BackEnd" %>
<%@ Register TagPrefix="ss" Namespace="SkySword.Web.UI" Assembly="SkySword.Web.UI" %>
<html>
<head><title>Back end example</title></head>
<body>
<form id="MainForm" runat="server" enctype="multipart/form-data">
  <asp:PlaceHolder ID="MenuHolder" runat="server" />
  <div style="margin-left: 140px">
    <p>用户：<asp:Label ID="UserName" runat="server" /></p>

    <h3>人员</h3>
    <asp:Panel ID="PersonPanel" runat="server">
      姓名 <be:DBTextBox ID="Name" runat="server" DataFieldName="name" ChineseFieldName="姓名" DataFieldSize="20" CanBeNull="false" />
      出生日期 <be:DBTextBox ID="Birthday" runat="server" DataFieldName="birthday" ChineseFieldName="出生日期" DataFieldType="DateType" />
      城市 <be:DBDropDownList ID="City" runat="server" DataFieldName="city" ChineseFieldName="城市" DDListType="Value" />
      <be:DBCheckBox ID="Active" runat="server" DataFieldName="active" Text="有效" />
    </asp:Panel>
    <asp:Button ID="SaveButton" runat="server" Text="保存" OnClick="SaveButton_Click" />
    <asp:Label ID="SaveMessage" runat="server" />

    <h3>查询</h3>
    <asp:Panel ID="SearchPanel" runat="server">
      姓名 <be:DBTextBox ID="SearchName" runat="server" DataFieldName="name" QueryCondition="Like" />
      城市 <be:DBDropDownList ID="SearchCity" runat="server" DataFieldName="city" DDListType="Value" />
    </asp:Panel>
    <asp:Button ID="SearchButton" runat="server" Text="查询" OnClick="SearchButton_Click" />
    <ss:PowerDataGrid ID="PersonGrid" runat="server" AutoGenerateColumns="true" />

    <h3>上传</h3>
    <input id="UploadInput" type="file" runat="server" />
    <asp:Button ID="UploadButton" runat="server" Text="上传" OnClick="UploadButton_Click" />
    <asp:Label ID="UploadMessage" runat="server" />
    <asp:HyperLink ID="UploadLink" runat="server" />
  </div>
</form>
</body>
</html>
