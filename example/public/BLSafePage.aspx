<%@ Page Language="C#" %>
<html>
<head><title>请求被拒绝</title></head>
<body>
  <p>请求被拒绝：地址中含有不安全的内容。</p>
  <p><%= Server.HtmlEncode(Request.QueryString["url"] ?? "") %></p>
</body>
</html>
