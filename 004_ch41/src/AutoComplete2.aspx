<%@ Page language="c#" CodeBehind="AutoComplete2.aspx.cs" AutoEventWireup="false" Inherits="ch41.AutoComplete2" %>
<%@ Register TagPrefix="ch41" Namespace="ch41" Assembly="ch41" %>
<html>
<head>
<title>AutoComplete2</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
	<asp:Label id="Label1" runat="server">员工查询</asp:Label><br>
	<asp:Label id="Label2" runat="server">名：</asp:Label>
	<ch41:AjaxTextBox id="search" runat="server" CallBackFunction="ch41.AutoComplete2.GetSearchItems" ScriptFile="ajax.js"></ch41:AjaxTextBox>
	<asp:Button id="btnSearch" runat="server" Text="查找"></asp:Button>
	<asp:DataList id="dlEmployee" runat="server">
		<ItemTemplate>
			<%# DataBinder.Eval(Container.DataItem, "fname") %> <%# DataBinder.Eval(Container.DataItem, "lname") %>:
			<%# DataBinder.Eval(Container.DataItem, "job_desc") %>
		</ItemTemplate>
	</asp:DataList>
	<asp:Label id="lblMessage" runat="server"></asp:Label>
</form>
</body>
</html>
