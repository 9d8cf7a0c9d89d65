<%@ Page language="c#" CodeBehind="Verify.aspx.cs" AutoEventWireup="false" Inherits="ch32.Verify" %>
<html>
<head>
<title>Verify</title>
<script type="text/javascript">
// Posts the form with IsCallBack, so tbUsername_TextChanged answers the code alone. An empty box
// is not posted (its text equals the view state's, so the answer would be the page), and only the
// answer for the text now in the box is shown.
function verify(box) {
	var form = document.forms[0], data = "IsCallBack=1", sent = box.value, msg = document.getElementById("lblMessage");
	if (sent == "") { msg.innerHTML = ""; return; }
	for (var i = 0; i < form.elements.length; i++)
		if (form.elements[i].name)
			data += "&" + encodeURIComponent(form.elements[i].name) + "=" + encodeURIComponent(form.elements[i].value);
	var x = new XMLHttpRequest();
	x.open("POST", form.action, true);
	x.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
	x.onreadystatechange = function() {
		if (x.readyState != 4 || box.value != sent) return;
		var texts = { "0": "该用户名可以使用", "1": "用户名不合法", "2": "该用户名已存在" };
		msg.innerHTML = texts[x.responseText] || "";
	};
	x.send(data);
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
	<asp:Label id="Label1" runat="server">用户名：</asp:Label>
	<asp:TextBox id="tbUsername" runat="server" onkeyup="verify(this)"></asp:TextBox>
	<asp:Label id="Label2" runat="server">3到15个字母、数字或下划线</asp:Label>
	<br><asp:Label id="lblMessage" runat="server"></asp:Label>
</form>
</body>
</html>
