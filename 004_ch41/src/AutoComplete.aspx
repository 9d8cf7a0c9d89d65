<%@ Page language="c#" CodeBehind="AutoComplete.aspx.cs" AutoEventWireup="false" Inherits="ch41.AutoComplete" %>
<html>
<head>
<title>AutoComplete</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
	<asp:Label id="Label1" runat="server">员工查询</asp:Label><br>
	<asp:Label id="Label2" runat="server">名：</asp:Label>
	<input id="search" type="text" autocomplete="off" runat="server">
	<asp:TextBox id="tbSearch" runat="server" Visible="False"></asp:TextBox>
	<asp:Button id="btnSearch" runat="server" Text="查找"></asp:Button>
	<asp:DataList id="dlEmployee" runat="server">
		<ItemTemplate>
			<%# DataBinder.Eval(Container.DataItem, "fname") %> <%# DataBinder.Eval(Container.DataItem, "lname") %>:
			<%# DataBinder.Eval(Container.DataItem, "job_desc") %>
		</ItemTemplate>
	</asp:DataList>
	<asp:Label id="lblMessage" runat="server"></asp:Label>
</form>
<script type="text/javascript" src="ajax.js"></script>
<script type="text/javascript">
var DIV_BG_COLOR = "#EEE", DIV_HIGHLIGHT_COLOR = "#CCC", DIV_FONT = "Verdana", DIV_PADDING = "2px", DIV_BORDER = "1px solid #CCC";
mainLoop = function() {
	var val = escape(queryField.value);
	if (lastVal != val) {
		showQueryDiv(ch41.AutoComplete.GetSearchItems(val).value);
		lastVal = val;
	}
	setTimeout("mainLoop()", 100);
};
InitQueryCode("search");
</script>
</body>
</html>
