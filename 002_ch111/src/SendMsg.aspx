<%@ Page language="c#" CodeBehind="SendMsg.aspx.cs" AutoEventWireup="false" Inherits="ch111.SendMsg" %>
<html>
<head>
<title>SendMsg</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
	<asp:Label id="Label1" runat="server">对方：</asp:Label> <span id="peer"></span>
	<div id="history"></div>
	<textarea id="content" rows="3" cols="40"></textarea>
	<input type="button" value="发送" onclick="send()">
</form>
<script type="text/javascript">
var peer = decodeURIComponent((location.search.match(/user=([^&]*)/) || ["", ""])[1]);
document.getElementById("peer").innerHTML = peer;
// Shows the last messages between us.
function load() {
	var rows = ch111.SendMsg.GetRecentMsg(peer).value.Tables[0].Rows, html = "";
	for (var i = 0; i < rows.length; i++)
		html += '<div>' + rows[i].sender + ': ' + rows[i].content + '</div>';
	document.getElementById("history").innerHTML = html;
}
function send() {
	var res = ch111.SendMsg.SendMessage(peer, document.getElementById("content").value);
	if (res.error) { alert(res.error); return; }
	document.getElementById("content").value = "";
	load();
}
load();
setInterval(load, 3000);
</script>
</body>
</html>
