// The popup of suggestions under a text box. InitQueryCode(id) ties it to the box; mainLoop, which the
// page defines, calls showQueryDiv with the items for the box's text whenever that text changes.
var queryField, lastVal = "", queryDiv;

function InitQueryCode(id) {
	queryField = document.getElementById(id);
	queryField.onblur = function() { setTimeout(hideQueryDiv, 200); };
	queryDiv = document.createElement("div");
	queryDiv.style.cssText = "position:absolute;display:none;cursor:default";
	queryDiv.style.backgroundColor = DIV_BG_COLOR;
	queryDiv.style.fontFamily = DIV_FONT;
	queryDiv.style.padding = DIV_PADDING;
	queryDiv.style.border = DIV_BORDER;
	document.body.appendChild(queryDiv);
	lastVal = escape(queryField.value);
	setTimeout("mainLoop()", 100);
}

function showQueryDiv(items) {
	queryDiv.innerHTML = "";
	if (!items || items.length == 0 || queryField.value == "")
		return hideQueryDiv();
	for (var i = 0; i < items.length; i++) {
		var item = document.createElement("div");
		item.innerHTML = items[i];
		item.onmouseover = function() { this.style.backgroundColor = DIV_HIGHLIGHT_COLOR; };
		item.onmouseout = function() { this.style.backgroundColor = ""; };
		item.onmousedown = function() {
			queryField.value = this.innerHTML;
			lastVal = escape(queryField.value);
			hideQueryDiv();
		};
		queryDiv.appendChild(item);
	}
	var r = queryField.getBoundingClientRect();
	queryDiv.style.left = (r.left + window.scrollX) + "px";
	queryDiv.style.top = (r.bottom + window.scrollY) + "px";
	queryDiv.style.minWidth = r.width + "px";
	queryDiv.style.display = "";
}

function hideQueryDiv() {
	queryDiv.style.display = "none";
}
