// Stand-in for the program that gathered the site's pages into the search index, which is not part of the project.
// Usage: Indexer PAGES.tsv INDEXDIR; each line of PAGES.tsv is a page: title, URL and content, split by tabs.
namespace Searcher
{
	using System.IO;
	using Lucene.Net.Analysis.Standard;
	using Lucene.Net.Documents;
	using Lucene.Net.Index;
	using Lucene.Net.Util;

	class Indexer
	{
		static void Main(string[] args)
		{
			IndexWriterConfig config = new IndexWriterConfig(LuceneVersion.LUCENE_48, new StandardAnalyzer(LuceneVersion.LUCENE_48));
			config.OpenMode = OpenMode.CREATE;
			using (IndexWriter writer = new IndexWriter(Lucene.Net.Store.FSDirectory.Open(args[1]), config))
			{
				foreach (string line in File.ReadAllLines(args[0]))
				{
					string[] page = line.Split('\t');
					Document doc = new Document();
					doc.Add(new TextField("J_title_bai", page[0], Field.Store.YES));
					doc.Add(new StringField("J_URL_bai", page[1], Field.Store.YES));
					doc.Add(new TextField("J_msgContent_bai", page[2], Field.Store.YES));
					writer.AddDocument(doc);
				}
			}
		}
	}
}
