/*
	概要:			UtilityRegCodeView リッジコード一覧抽出入力画面描画
	作成日:			2012.10.12
*/
using System.Collections.Generic;
using System.Xml;
using System.IO;


namespace ObveDex.Mobile.App {
	/// <summary>
	/// リッジコード一覧抽出入力画面
	/// </summary>
	public class UtilityRegCodeView : Common.BaseView {

		// ファイルのルートノード名
		private const string RootNodeTagName = "codeList";

		#region Method (public)

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UtilityRegCodeView() {
			Initialize();
		}
		#endregion

		#region OnInitialzeView

		/// <summary>
		/// 初期表示
		/// </summary>
		public override void OnInitialzeView() {
			// ViewList is rebuilt every time the view is shown, because AddMenuItem clears it
			// first.
			List<Common.BaseViewObject> list = ViewList;
			AddMenuItem(ref list);
		}
		#endregion

		#region Method (private)

		/// <summary>
		/// 初期化
		/// </summary>
		private void Initialize() {
			ViewList = new List<Common.BaseViewObject>();
			ViewTitle = Properties.Resources.MainMenu_Utility_RegCode;
			LayoutType = Common.LayoutType.SubMenu;

		}

		# region add funcs
		/// <summary>
		/// メニューリストにレジストファイルを追加
		/// </summary>
		/// <param name="list"></param>
		private static void AddMenuItem(ref List<Common.BaseViewObject> list) {
			if (list != null) {

                // The parameter record supplies the full path of the code list file that is
                // currently chosen.
                CodeListPrmIO prmIO = new CodeListPrmIO();
                prmIO.Read();

				// Clearing first stops a repeated display from adding duplicate rows. If the file
				// is missing, the list stays empty.
				list.Clear();
				//現在のファイルを読む
                LoadCodeFile(prmIO.FullPath, ref list);
			}
		}

		/// <summary>
		/// コード一覧ファイルを読んで配置
		/// </summary>
		/// <param name="codeFilePath"></param>
		/// <param name="list"></param>
		private static void LoadCodeFile(string codeFilePath,ref List<Common.BaseViewObject> list) {
			// リッジコードファイルから一覧を展開する
			XmlDocument doc = new XmlDocument();
			// With no resolver, loading the file does not fetch any external DTD or entity.
			doc.XmlResolver = null;

			// ファイルが存在する時
			if (File.Exists(codeFilePath)) {
				// ファイルを開く
				doc.Load(codeFilePath);

				// ファイルのルートノード
				XmlNode root = doc.DocumentElement;
				// Any other root element name leaves the list empty.
				if (root.Name == RootNodeTagName) {
					// ルート以下をリスト化
					RecursiveShowToViewList(root, ref list);
				}
			}
		}

		/// <summary>
		/// ファイルをリッジコードリストに展開する処理を再帰呼び出しで実装する
		/// ２階層以上のグループファイルでも対応できるが、ここではグループは１階層のみ
		/// </summary>
		/// <param name="parentXmlNode">リスト化するファイルの親のノード</param>
		/// <param name="list">画面に表示するリスト</param>
		private static void RecursiveShowToViewList(XmlNode parentXmlNode, ref List<Common.BaseViewObject> list) {
			// Children are handled in document order. Nodes with any name other than group or
			// code, such as comments and whitespace, are skipped.
			foreach (XmlNode node in parentXmlNode.ChildNodes) {
				switch (node.Name) {
					// グループの時
					case "group":
						//配下のファイルを再帰的に探せるように、このグループノードを親として再度この処理を呼ぶ
						RecursiveShowToViewList(node, ref list);
						break;

					// コードの時
					case "code":
						// The element text must be an integer. Text that is not numeric or is out
						// of range throws from int.Parse, and nothing here catches it.
						int code = int.Parse((node as XmlElement).InnerText);
						string remark = (node as XmlElement).GetAttribute("remark");
						// The code is used both as the label prefix and as the item value. For
						// example, <code remark="Edge">105</code> becomes the label "105 Edge"
						// with the value 105.
						Common.ListTool.AddMenuItem(DrawableType.None, code + " " + remark, code, ref list);
						break;
				}
			}
		}

		#endregion
		
		#endregion
	}
}
