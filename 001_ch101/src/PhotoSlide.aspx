<%@ Page language="c#" CodeBehind="PhotoSlide.aspx.cs" AutoEventWireup="false" Inherits="ch101.PhotoSlide" %>
<html>
<head>
<title>PhotoSlide</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
	<table><tr>
		<td valign="top" width="200"><div id="category"></div></td>
		<td valign="top"><div id="photos"></div><img id="photo" style="display:none"><div id="info"></div></td>
	</tr></table>
</form>
<script type="text/javascript">
// Opens a category: its subcategories below it (those with IsChild 0 can be opened further) and its photos.
function openCategory(id, div) {
	var rows = ch101.PhotoSlide.GetSubCategory(id).value.Tables[0].Rows, html = "";
	for (var i = 0; i < rows.length; i++)
		html += '<div style="margin-left:12px"><a href="#" onclick="openCategory(' + rows[i].CategoryID +
			', this.parentNode); return false">' + rows[i].CategoryName + (rows[i].IsChild ? '' : ' +') + '</a></div>';
	div.innerHTML = div.innerHTML.replace(/<div[\s\S]*$/i, "") + html;
	var photos = ch101.PhotoSlide.GetPhotoList(id).value.Tables[0].Rows;
	html = "";
	for (var i = 0; i < photos.length; i++)
		html += '<a href="#" onclick="showPhoto(' + photos[i].id + ", '" + photos[i].photo_path + '\'); return false">' + photos[i].id + '</a> ';
	document.getElementById("photos").innerHTML = html;
}
function showPhoto(id, path) {
	var img = document.getElementById("photo"), rows = ch101.PhotoSlide.GetPhotoInfo(id).value.Tables[0].Rows;
	img.src = "../" + path;
	img.style.display = "";
	document.getElementById("info").innerHTML = rows.length ? "<b>" + rows[0].photo_title + "</b><br>" + rows[0].photo_description : "";
}
openCategory(1, document.getElementById("category"));
</script>
</body>
</html>
