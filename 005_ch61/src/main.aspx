<%@ Page language="c#" CodeBehind="main.aspx.cs" AutoEventWireup="false" Inherits="ch61.Main" %>
<html>
<head>
<title>新闻门户</title>
<style type="text/css">
.panel { position: absolute; width: 300px; border: 1px solid #999; background: #FFF; }
.panel h3 { margin: 0; padding: 2px; background: #DDE; cursor: move; }
</style>
</head>
<body>
<form id="Form1" method="post" runat="server">
	<div class="panel" id="news"><h3>新闻</h3><div></div></div>
	<div class="panel" id="weather"><h3>天气</h3><div></div></div>
</form>
<script type="text/javascript">
// Panels are dragged by their title; where one is dropped is recorded for the user (?user=, else guest).
var user = (location.search.match(/user=([^&]*)/) || ["", "guest"])[1], types = ["晴", "多云", "阴", "雨"];
function setup(id, left) {
	var panel = document.getElementById(id), pos = ch61.Main.GetRecordPosition(user, id).value;
	panel.style.left = (pos.x || left) + "px";
	panel.style.top = (pos.y || 10) + "px";
	panel.firstChild.onmousedown = function(e) {
		var dx = e.clientX - panel.offsetLeft, dy = e.clientY - panel.offsetTop;
		document.onmousemove = function(e) {
			panel.style.left = (e.clientX - dx) + "px";
			panel.style.top = (e.clientY - dy) + "px";
		};
		document.onmouseup = function() {
			document.onmousemove = document.onmouseup = null;
			ch61.Main.RecordPosition(user, id, panel.offsetLeft, panel.offsetTop);
		};
		return false;
	};
}
var rows = ch61.Main.GetAllNews().value.Tables[0].Rows, html = "";
for (var i = 0; i < rows.length; i++)
	html += "<p><b>" + rows[i].title + "</b><br>" + rows[i].content + "</p>";
document.getElementById("news").lastChild.innerHTML = html;
var w = ch61.Main.GetWeatherInfo().value;
document.getElementById("weather").lastChild.innerHTML = types[w.Type] + "，" + w.Temperature + "℃，风力" + w.WindLevel + "级";
setup("news", 10);
setup("weather", 330);
</script>
</body>
</html>
