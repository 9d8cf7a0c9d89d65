using System.Web.UI;
using System.Web.UI.WebControls;

namespace ch41
{
	/// <summary>
	/// Summary description for AjaxTextBox.
	/// </summary>
	public class AjaxTextBox: System.Web.UI.WebControls.TextBox
	{
		/// <summary>
		/// Store the location of the ajax.js file
		/// </summary>
		string scriptFile = "";
		/// <summary>
		/// URL placed in the script tag's src. The file defines InitQueryCode and showQueryDiv. It
		/// defaults to an empty string.
		/// </summary>
		public  string ScriptFile
		{
			set
			{
				scriptFile = value;
			}
			get
			{
				return scriptFile;
			}
		}


		/// <summary>
		/// Store the name of the ajax enabled javascript function on calling page.
		/// This function is expected to take single string paramtre and return 
		/// array string
		/// </summary>
		string callBackFunction = "";
		/// <summary>
		/// Name of a client function called with the escaped field text. Its return object's value
		/// is passed to showQueryDiv.
		/// </summary>
		public  string CallBackFunction
		{
			set
			{
				callBackFunction = value;
			}
			get
			{
				return callBackFunction;
			}
		}


		/// <summary>
		/// Store the back ground color of the popup window where autocomplete values
		/// will be displayed after retrieval
		/// </summary>
		string backgroundColor = "#EEE";
		/// <summary>
		/// These style values are written between single quotes in script, so they hold CSS text
		/// such as "#EEE".
		/// </summary>
		public string BackgroundColor
		{
			get{ return backgroundColor;}
			set{backgroundColor = value;}
		}


		/// <summary>
		/// Store the highlight color of the popup window
		/// </summary>
		string highlightColor = "#CCC";
		public string HighlightColor
		{
			get{ return highlightColor;}
			set{ highlightColor = value;}			
		}

		/// <summary>
		/// Store the font of the contents in popup window
		/// </summary>
		string font = "Verdana";
		public string DivFont
		{
			get{ return font;}
			set{font = value;}
		}


		/// <summary>
		/// Store the padding of the popup window
		/// </summary>
		string divPadding = "2px";
		public string DivPadding
		{
			get{return divPadding;}
			set{divPadding = value;}
		}


		/// <summary>
		/// Store the border of the popup window
		/// </summary>
		string divBorder = "1px solid #CCC";
		public string DivBorder
		{
			get{ return divBorder;}
			set{divBorder = value;}
		}

		/// <summary>
		/// Stops the browser's own autocomplete list from covering the custom popup.
		/// </summary>
		public AjaxTextBox()
		{
			// make sure autocomplete is off
			Attributes.Add("autocomplete","off"); 
		}

		/// <summary>
		/// Perform the actual rendering of AjaxTextbox. Automatically called by renderControl when the 
		/// control is rendered on page
		/// <param name="writer"></param>
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			// The input element is written first. The page keeps one startup script per key, and
			// these keys are fixed, so only one AjaxTextBox per page is set up.
			base.Render (writer);

			//Register the client side script

			//1. Register the script file which provides the popup window user interface
			Page.RegisterStartupScript("LoadScript","<script language='JavaScript' src='" +
				ScriptFile +
				"'></script>");

			//2. Create the popup window user interface 
			//   by passing the parameters and the user interface retrieved from this control
			//   and call InitQueryCode method from the script file
			string divStyle = string.Format(
				@"<script language='JavaScript'>
					var DIV_BG_COLOR = '{0}';
					var DIV_HIGHLIGHT_COLOR = '{1}';
					var DIV_FONT = '{2}';
					var DIV_PADDING = '{3}';
					var DIV_BORDER = '{4}';
				</script>",BackgroundColor,HighlightColor,DivFont,DivPadding,DivBorder);

			// Defines page-level DIV_* globals holding the popup colours, font, padding and
			// border.
			Page.RegisterStartupScript("LookupStyles",divStyle);

			// InitQueryCode receives ClientID, the id of the rendered input. The next registration
			// redefines mainLoop. Every 100 ms it escapes the text and, only when it differs from
			// lastVal, calls CallBackFunction and uses its result at once.
			Page.RegisterStartupScript("RegisterScript", 
				"<script language='JavaScript'>InitQueryCode('" + 
				this.ClientID +"')</script>");

			//3. Define the callback function defined by the user.
			Page.RegisterStartupScript("RegisterCallBack", 
				@"<script language='JavaScript'>
				
				mainLoop = function() {

					val = escape(queryField.value);
					  
					if(lastVal != val)
					{						
						var response = " + CallBackFunction + @"(val);
						showQueryDiv(response.value); lastVal = val;
					}
					  
					setTimeout('mainLoop()', 100);
					return true;};
				</script>");
		}
	}
}
