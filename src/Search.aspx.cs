/*
 * Code-behind for a full-text search page over a Lucene index stored in the site's "index" folder.
 * A query arrives as the "q" parameter, and the two search buttons redirect to a URL carrying it.
 * On a first, non-postback load, search() fills Results with one page of highlighted rows and sets
 * total, startAt and duration. DataBind then reads Summary and Paging, so those properties depend
 * on search() having run first in the same request.
 */
namespace Searcher
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.IO;
    using Lucene.Net.Index;
    using Lucene.Net.Search;
    using Lucene.Net.Analysis;
    using Lucene.Net.Documents;
    using Lucene.Net.Analysis.Standard;
    using Lucene.Net.QueryParsers.Classic;
    using Lucene.Net.Util;

	/// <summary>
	/// ASPX C# DotLucene Search Implementation
	/// </summary>
	public class Search : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
	{    
	    	
		/// <summary>
		/// Columns are added inside search(), so this table stays empty when no query is given.
		/// </summary>
		protected System.Data.DataTable Results = new System.Data.DataTable();
		protected System.Web.UI.WebControls.TextBox TextBoxQuery;
		protected System.Web.UI.WebControls.Button ButtonSearch;
		protected System.Web.UI.WebControls.Label LabelSummary;
		protected System.Web.UI.WebControls.Repeater Repeater1;
		protected System.Web.UI.WebControls.Repeater Repeater2;
		protected System.Web.UI.WebControls.TextBox Textbox1;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		readonly int maxResults = 10;
		int startAt = 0;
		int fromItem = 0;
		int toItem = 0;
		int total;
		TimeSpan duration;
		Analyzer analyzer;
		protected System.Web.Profile.DefaultProfile Profile
		{
			get {return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
		}
		protected ASP.global_asax ApplicationInstance
		{
			get {return (ASP.global_asax)this.Context.ApplicationInstance;}
		}
		#region 页面加载
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Registers the postback-source hidden field with ButtonSearch as its value, so a form
			// posted without an explicit button click is attributed to ButtonSearch.
			this.Page.RegisterHiddenField(postEventSourceID, "ButtonSearch"); 
			// An empty "q" comes back from Query as null, so a bare page load skips the search.
			if (!IsPostBack && Query != null)
			{
				search();
				DataBind();
			}
		}
		#endregion
		#region 页面初始化
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}		
		private void InitializeComponent()
		{    
			
		}
		#endregion
		private void search()
		{
            IndexSearcher searcher = null;
            try
            {
			DateTime now = DateTime.Now;
			string indexDir = Server.MapPath("index");
            searcher = new
    IndexSearcher(DirectoryReader.Open(Lucene.Net.Store.FSDirectory.Open(indexDir)));
			QueryParser parser = new
    QueryParser(LuceneVersion.LUCENE_48, "J_msgContent_bai", new
    StandardAnalyzer(LuceneVersion.LUCENE_48));
			Lucene.Net.Search.Query query = parser.Parse(Query);
			
			Results.Columns.Add("J_title_bai", typeof(string));
			Results.Columns.Add("J_msgContent_bai", typeof(string));
			Results.Columns.Add("J_URL_bai", typeof(string));
			// Collects every hit with int.MaxValue. Paging is done afterwards by slicing ScoreDocs
			// from startAt.
			TopDocs hits =  searcher.Search(query, int.MaxValue);
			total = hits.TotalHits;
			Lucene.Net.Search.Highlight.IFormatter fm=new Lucene.Net.Search.Highlight.SimpleHTMLFormatter("<font color='#FF0000'>","</font>");
			Lucene.Net.Search.Highlight.Highlighter highlighter=new Lucene.Net.Search.Highlight.Highlighter(fm,new Lucene.Net.Search.Highlight.QueryScorer(query));
			highlighter.TextFragmenter = new Lucene.Net.Search.Highlight.SimpleFragmenter(100);
			startAt = initStartAt();	

			// Example: total 25, startAt 20, maxResults 10 gives end = min(25, 30) = 25, so rows
			// 20 to 24 are shown.
			int end = smallerOf(total, maxResults + startAt);				
			for (int i=startAt; i<end; i++) 
			{
                    //创建一个新的StandardAnalyzer，用于“摘要”生成
                    Analyzer analyzer = new StandardAnalyzer(LuceneVersion.LUCENE_48);
				Document doc = searcher.Doc(hits.ScoreDocs[i].Doc);
				DataRow row = Results.NewRow();
				row["J_title_bai"] = doc.Get("J_title_bai");
                    // Highlights query terms in the title. When no fragment is produced, the empty
                    // result is replaced by the raw title below.
                    row["J_title_bai"] =highlighter.GetBestFragments(analyzer.GetTokenStream("J_title_bai", new StringReader(doc.Get("J_title_bai"))),doc.Get("J_title_bai"),0,"...");
                    if (row["J_title_bai"].ToString() =="")
                    {
                        row["J_title_bai"] = doc.Get("J_title_bai");
                    }
				row["J_URL_bai"] = doc.Get("J_URL_bai");
                    // Builds the snippet from at most two fragments of about 100 characters each
                    // (see the SimpleFragmenter above), joined by "...".
                    row["J_msgContent_bai"] = highlighter.GetBestFragments(analyzer.GetTokenStream("J_msgContent_bai", new StringReader(doc.Get("J_msgContent_bai"))), doc.Get("J_msgContent_bai"),2,"...");
                    Results.Rows.Add(row);
			}
			duration = DateTime.Now - now;
			// One-based display range: with startAt 20 and total 25, this is items 21 to 25.
			fromItem = startAt + 1;
			toItem = smallerOf(startAt + maxResults, total);
            }
            catch (Exception)
            {
                Response.Write("<font color='#FF0000'>搜索似乎发生了不小的错误,请尽快联系我们.www.zenvanix.com QQ:10000000</font>");
            }
            finally
            {
                // Disposes the reader opened above, which releases the index files on every path.
                if (searcher != null) searcher.IndexReader.Dispose();
            }
		}
		
		
		int smallerOf(int first, int second)
		{
			if (first<second) return first;
			return second;
		}
		protected System.Data.DataTable Paging
		{
			get
			{
				// Zero-based page index rounded up: startAt 20 gives (20 + 9) / 10 = 2, shown as
				// page 3 without a link.
				int currentPage = (startAt + maxResults - 1) / maxResults;
				System.Data.DataTable paginglist = new System.Data.DataTable();
				paginglist.Columns.Add("html", typeof(string));
				DataRow newrow;

				newrow = paginglist.NewRow();
				newrow["html"] =  pagingItemHtml(startAt, currentPage+1, false);
				paginglist.Rows.Add(newrow);

				int subs = 9;
				// Prepends up to nine earlier pages, nearest first, so they end up in ascending
				// order. From page index 2, these are start values 10 and 0.
				for (int p = currentPage-1; p >= 0 && p >= currentPage-subs ; p--)
				{
					int relativepage = p - currentPage;
					newrow = paginglist.NewRow();
					newrow["html"] =  pagingItemHtml(startAt + maxResults * relativepage, p+1, true);
					paginglist.Rows.InsertAt(newrow, 0);
				}
				// Appends up to nine later pages, bounded by pageCount, which is the last
				// zero-based page index.
				for (int p = currentPage+1; p <= pageCount && p <= currentPage+subs; p++)
				{
					int relativepage = p - currentPage;
					newrow = paginglist.NewRow();
					newrow["html"] =  pagingItemHtml(startAt + maxResults * relativepage, p+1, true);
					paginglist.Rows.Add(newrow);
				}
														
				return paginglist;							
			}
		}
		
		string pagingItemHtml(int start, int number, bool active)
		{
			if (active)
			{
				// Re-encodes the query so the link repeats the same search at another offset.
				return "<a href=\"Search.aspx?q=" + HttpUtility.UrlEncode(Query) + "&start=" + start + "\">" + number + "</a>";
			}
			else
			{
				return "<b>" + number + "</b>";
			}
			
		}

		protected string Summary
		{
			get
			{
				if (total > 0)
				{
                        // The query is HTML-encoded because it is echoed from the request.
                        return "共找到 <b>" + total + "</b> 篇关于 <b>" + HttpUtility.HtmlEncode(Query) + "</b> 的结果" +" ( 用时:" + duration.TotalSeconds + " 秒)";
				}
				
				else
				{
                        return "抱歉,没有找到相关结果!";
				}				
			}
		}
		
		protected string Query
		{
			get {string Query = Request.Params["q"]; if (Query == string.Empty) return null; else return Query;}
		}

		private int initStartAt()
		{
			try
			{
				// A missing or non-numeric "start" falls to the catch and yields 0. Example: total
				// 25 gives lastPageStartsAt 20, so start 24 or more is clamped to 20.
				int s = Convert.ToInt32(Request.Params["start"]); 
				if (s < 0) return 0;
				if (s >= total-1) return lastPageStartsAt;
				return s;
			}
			catch
			{
				return 0;
			}			
		}
		
		int pageCount
		{
			get 
			{
				// Zero-based index of the last page: total 25 gives 24 / 10 = 2.
				return (total-1)/maxResults;
			}
		}
		
		int lastPageStartsAt
		{
			get
			{
				return pageCount * maxResults; 
			}
		}
		#region 事件：按钮
		protected void ButtonSearch_Click(object sender, System.EventArgs e)
		{
            // Redirecting turns the search into a GET request, which Page_Load handles as a
            // non-postback load.
            Response.Redirect("Search.aspx?q=" + HttpUtility.UrlEncode(TextBoxQuery.Text));
		} 
		/// <summary>
		/// 解析HTML
		/// </summary>
		private string parseHtml(string html)
		{
			string strOutput = System.Text.RegularExpressions.Regex.Replace(html, @"<[^>]*>", "");
			return strOutput.Replace("&nbsp;", " ");
		}
		#endregion

		protected void Button1_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Search.aspx?q=" + HttpUtility.UrlEncode(Textbox1.Text));
		}
	}
}
