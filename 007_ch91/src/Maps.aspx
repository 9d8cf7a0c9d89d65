<%@ Page language="c#" CodeBehind="Maps.aspx.cs" AutoEventWireup="false" Inherits="ch91.Maps" %>
<html>
<head>
<title>Maps</title>
<style type="text/css">
#view { position: relative; width: 500px; height: 500px; overflow: hidden; border: 1px solid #999; }
#view img { position: absolute; }
</style>
</head>
<body>
<form id="Form1" method="post" runat="server">
	<div id="view"></div>
	<div id="info"></div>
	x <input id="x" value="0" size="4"> y <input id="y" value="0" size="4">
	<input type="button" value="显示" onclick="show()">
</form>
<script type="text/javascript">
// The view's map origin is (x*5, y*5); GetMapInfo lays out the tiles and strips that cover it.
function show() {
	var x = parseInt(document.getElementById("x").value), y = parseInt(document.getElementById("y").value);
	var view = document.getElementById("view"), imgs = ch91.Maps.GetMapInfo(x, y).value;
	view.innerHTML = "";
	for (var i = 0; i < imgs.length; i++)
		view.innerHTML += '<img src="' + imgs[i].URL + '" style="left:' + imgs[i].LEFT + 'px;top:' + imgs[i].TOP + 'px">';
	view.onclick = function(e) {
		var info = ch91.Maps.GetPosInfo(x * 5 + e.clientX - view.getBoundingClientRect().left, y * 5 + e.clientY - view.getBoundingClientRect().top).value;
		document.getElementById("info").innerHTML = info;
	};
}
show();
</script>
</body>
</html>
