/*
 * Holds one tile: its image URL, its pixel offset from the view's top-left corner, and an
 * identifying query string.
 */
namespace ch91
{
	public class ImageInfo
	{

		private string _url;
		private int _left;
		private int _top;
		private string _id;
		public string URL
		{
			get{return _url;}
			set{_url=value;}
		}

		public int LEFT
		{
			get{return _left;}
			set{_left=value;}
		}

		public int TOP
		{
			get{return _top;}
			set{_top=value;}
		}

		public string ID
		{
			get{return _id;}
			set{_id=value;}
		}
	}
}
