<%@ Page language="c#" CodeBehind="Login.aspx.cs" AutoEventWireup="false" Inherits="ch111.Login" %>
<html>
<head>
<title>Login</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
	<table>
		<tr><td><asp:Label id="Label1" runat="server">用户名：</asp:Label></td>
			<td><asp:TextBox id="tbUsername" runat="server"></asp:TextBox></td></tr>
		<tr><td><asp:Label id="Label2" runat="server">密码：</asp:Label></td>
			<td><asp:TextBox id="tbPassword" runat="server" TextMode="Password"></asp:TextBox></td></tr>
		<tr><td><asp:Label id="Label3" runat="server">状态：</asp:Label></td>
			<td><asp:DropDownList id="ddlStatus" runat="server">
				<asp:ListItem Value="1" Selected="True">在线</asp:ListItem>
				<asp:ListItem Value="2">忙碌</asp:ListItem>
				<asp:ListItem Value="3">离开</asp:ListItem>
			</asp:DropDownList></td></tr>
	</table>
	<asp:Button id="btnLogin" runat="server" Text="登录"></asp:Button>
	<asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label>
</form>
</body>
</html>
