<%@ Page language="c#" CodeBehind="Main.aspx.cs" AutoEventWireup="false" Inherits="ch111.Main" %>
<html>
<head>
<title>Main</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
	<asp:Label id="lblUsername" runat="server"></asp:Label>
	<select id="status" onchange="ch111.Main.SetUserStatus(document.getElementById('lblUsername').innerHTML, this.value)">
		<option value="1">在线</option><option value="2">忙碌</option><option value="3">离开</option>
	</select>
	<asp:LinkButton id="lbExit" runat="server">退出</asp:LinkButton>
	<div id="users"></div>
	<div id="messages"></div>
</form>
<script type="text/javascript">
var changed = -1;
// Reloads the online users when the list has changed, and shows the messages that have come.
function poll() {
	var now = ch111.Main.StatusChanged().value;
	if (now != changed) {
		changed = now;
		var rows = ch111.Main.GetOnlineUserList().value.Tables[0].Rows, html = "";
		for (var i = 0; i < rows.length; i++)
			html += '<div><a href="SendMsg.aspx?user=' + encodeURIComponent(rows[i].username) + '" target="_blank">' +
				rows[i].nickname + ' (' + rows[i].username + ')</a></div>';
		document.getElementById("users").innerHTML = html;
	}
	var msgs = ch111.Main.GetNewMessage().value.Tables[0].Rows;
	for (var i = 0; i < msgs.length; i++)
		document.getElementById("messages").innerHTML += '<div><a href="SendMsg.aspx?user=' + encodeURIComponent(msgs[i].sender) +
			'" target="_blank">' + msgs[i].sender + '</a>: ' + msgs[i].content + '</div>';
	setTimeout(poll, 3000);
}
document.getElementById("status").value = ch111.Main.CheckStatus().value;
poll();
</script>
</body>
</html>
