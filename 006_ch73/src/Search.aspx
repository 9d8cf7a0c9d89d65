<%@ Page language="c#" CodeBehind="Search.aspx.cs" AutoEventWireup="false" Inherits="ch73.Search" %>
<html>
<head>
<title>Search</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
	<input id="word" type="text"> <input type="button" value="検索" onclick="search()">
	<div id="count"></div>
	<div id="result"></div>
</form>
<script type="text/javascript">
// 検索結果のXMLをXSLTで一覧に変換して表示します。
function search() {
	var word = document.getElementById("word").value, parser = new DOMParser(), xslt = new XSLTProcessor();
	document.getElementById("count").innerHTML = ch73.Search.GetResultCount(word).value + " 件";
	xslt.importStylesheet(parser.parseFromString(ch73.Search.GetXsl().value, "text/xml"));
	var html = xslt.transformToFragment(parser.parseFromString(ch73.Search.GetResultXml(word).value, "text/xml"), document);
	document.getElementById("result").innerHTML = "";
	document.getElementById("result").appendChild(html);
}
</script>
</body>
</html>
