/*
 * Holds a presentation as a list of pages. Script lines are split into pages at each line exactly
 * equal to "sps_endpage()", and lines starting with sps_include( are expanded inline, recursively.
 * Lines after the last end marker are kept for the next file read. ParseAll then parses the pages
 * in order, giving the context 1-based page numbers. PrevPageNo and NextPageNo wrap around both
 * ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Tao.Sdl;
using SdlDotNet.Graphics;

namespace SPS2
{
	/// <summary>
	/// スライドページを1レコードとする配列としてプレゼンテーション情報を保持する
	/// </summary>
	public class Presentation
	{
		// スライドページ格納配列
		private List<Page> pages;

		public string title;

		public int pageno_max {
			// An empty list gives -1. In that case NextPage and PrevPage compute index 0 and the
			// list indexer throws.
			get { return this.pages.Count-1; }
		}

		public List<Page> Pages {
			get { return this.pages; }
		}

		// 現在ページの一つ前の(0オリジンの)ページ番号を取得
		public int PrevPageNo (int pageno)
		{
			int ret = pageno-1;
			// With 3 pages, PrevPageNo(0) gives -1, which wraps to 2; NextPageNo(2) gives 3, which
			// wraps to 0.
			if (ret<0) ret = pageno_max;
			return ret;
		}

		// 現在ページの一つ先のページ番号を取得
		public int NextPageNo(int pageno)
		{
			int ret = pageno+1;
			if (ret>pageno_max) ret = 0;
			return ret;
		}

		// 現在ページの一つ前のページ情報をもつ Page型インスタンスを取得
		public Page PrevPage(int pageno)
		{
			return this.pages[ PrevPageNo(pageno) ];
		}

		// 現在ページの一つ先のページ情報をもつ Page型インスタンスを取得
		public Page NextPage(int pageno)
		{
			return this.pages[ NextPageNo(pageno) ];
		}

		// Constructor
		public Presentation ()
		{
			// ページ配列
			this.pages = new List<Page>();

			this.title = "Untitled";
		}

		// sps_include() を解決する
		private void Include(RenderContext context, ref List<string> source, string line)
		{
			// The path is the text between the first and second double quotes;
			// sps_include("a.lua") reads a.lua. Without a closing quote nothing is read, and the
			// include line itself is never added to the source.
			bool reading_filename = false;
			StringBuilder sb = new StringBuilder();

			for(int i=0; i<line.Length; i++)
			{
				char c = line[i];
				if (c=='"')
				{
					// 文字列アキュムレータのオン/オフ
					if (reading_filename == true) {
						// 読み込み処理
						ReadLines(context, ref source, File.ReadAllLines( sb.ToString() ) );
						return;
					}
					// 状態遷移
					reading_filename = true;
				}
				else
				{
					if (reading_filename == true)
					{
						sb.Append(c);
					}
				}
			}
		}


		// sps_endpage() までを SpsPage() パース対象として認識
		private void ReadLines(RenderContext context, ref List<string> source, string[] lines)
		{
			// Both tests compare the raw line. Leading spaces or a trailing semicolon stop a line
			// from being treated as an include or an end-of-page marker.
			foreach(string lw in lines)
			{
				// sps_includeの読み込み
				if (lw.StartsWith("sps_include("))
				{
					Include(context, ref source, lw);
					continue;
				}

				source.Add(lw);

				// sps_endpage() を見つけた場合、1ページに相当する文字列配列を登録してクリアする
				if (lw == "sps_endpage()")
				{
					Page page = new Page();
					page.source = source.ToArray();
					this.pages.Add(page);

					// インスタンスは別にする必要がある
					source = new List<string>();
				}
			}
		}

		// 最後の sps_endpage() の後の行は次に読むファイルの最初のページに持ち越す
		private List<string> source = new List<string>();

		// ファイル分割ソース読み込み
		public void ReadFile(RenderContext context, string filepath)
		{
			ReadLines(context, ref source, System.IO.File.ReadAllLines(filepath) );
		}

		// 記録しておいたページのパースを行う
		public void ParseAll(RenderContext context)
		{
			// pageno is incremented before each Parse, so the first page is parsed with pageno 1.
			context.pageno = 0;
			foreach(Page page in pages)
			{
				context.pageno++;
				page.Parse(context);
			}
		}
	}
}
