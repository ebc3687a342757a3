/*
 * Shows one of two context menus for an item picked in the side bar and carries out the chosen
 * entry. ShowPopup picks the person menu or the folder menu by the object's type and stores the
 * object in currentObject. Every menu entry shares one click handler, which looks the clicked item
 * up in the actions table built by the constructor. A string value there is a page path that gets
 * the object's ID appended and opens in the browser pane. An Action value expands, tours or edits
 * the folder.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using mixibrowse.Object;

namespace mixibrowse.ui {
	/// <summary>
	/// MixiObjectContextMenu の概要の説明です。
	/// </summary>
	public class MixiObjectContextMenu : UserControl {
		/// <summary>
		/// Folder-menu commands, stored as values in actions so the click handler can tell them
		/// apart from the string entries.
		/// </summary>
		private enum Action {
			Expand,
			Property,
			Tour,
		}

		private ContextMenu contextPerson;
		private ContextMenu contextFolder;
		private MenuItem menuSeparator1;
		private MenuItem menuSeparator2;
		private MenuItem menuOpenUrl;
		private MenuItem menuViewPhoto;
		private MenuItem menuViewDiary;
		private MenuItem menuViewReview;
		private MenuItem menuSendMessage;
		private MenuItem menuViewMyMixi;
		private MenuItem menuViewCommunity;
		private MenuItem menuExpand;
		private MenuItem menuTour;
		private MenuItem menuProperty;

		/// <summary>
		/// Keyed by MenuItem; each value is either a page path prefix ending in "id=" or an Action.
		/// The two separators have no entry.
		/// </summary>
		private Hashtable actions;

		/// <summary>
		/// Set by ShowPopup just before a menu opens and read later by the click handler; for an
		/// Ashiato it holds the target object rather than the entry itself.
		/// </summary>
		private MixiObject currentObject;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MixiObjectContextMenu() {

			InitializeComponent();

			actions = new Hashtable();
			actions[this.menuOpenUrl] = "show_friend.pl?id=";
			actions[this.menuViewPhoto] = "show_photo.pl?id=";
			actions[this.menuViewDiary] = "list_diary.pl?id=";
			actions[this.menuViewReview] = "list_review.pl?id=";
			actions[this.menuSendMessage] = "send_message.pl?id=";
			actions[this.menuViewMyMixi] = "list_friend.pl?id=";
			actions[this.menuViewCommunity] = "list_community.pl?id=";
			actions[this.menuExpand] = Action.Expand;
			actions[this.menuProperty] = Action.Property;
			actions[this.menuTour] = Action.Tour;
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.contextPerson = new System.Windows.Forms.ContextMenu();
			this.menuOpenUrl = new System.Windows.Forms.MenuItem();
			this.menuViewPhoto = new System.Windows.Forms.MenuItem();
			this.menuViewDiary = new System.Windows.Forms.MenuItem();
			this.menuViewReview = new System.Windows.Forms.MenuItem();
			this.menuSeparator1 = new System.Windows.Forms.MenuItem();
			this.menuSendMessage = new System.Windows.Forms.MenuItem();
			this.menuSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuViewMyMixi = new System.Windows.Forms.MenuItem();
			this.menuViewCommunity = new System.Windows.Forms.MenuItem();
			this.contextFolder = new System.Windows.Forms.ContextMenu();
			this.menuExpand = new System.Windows.Forms.MenuItem();
			this.menuTour = new System.Windows.Forms.MenuItem();
			this.menuProperty = new System.Windows.Forms.MenuItem();
			// 
			// contextPerson
			// 
			this.contextPerson.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuOpenUrl,
																						  this.menuViewPhoto,
																						  this.menuViewDiary,
																						  this.menuViewReview,
																						  this.menuSeparator1,
																						  this.menuSendMessage,
																						  this.menuSeparator2,
																						  this.menuViewMyMixi,
																						  this.menuViewCommunity});
			// 
			// menuOpenUrl
			// 
			this.menuOpenUrl.DefaultItem = true;
			this.menuOpenUrl.Index = 0;
			this.menuOpenUrl.Text = "開く(&O)";
			this.menuOpenUrl.Click += new System.EventHandler(this.menu_ClickHandler);
			// 
			// menuViewPhoto
			// 
			this.menuViewPhoto.Index = 1;
			this.menuViewPhoto.Text = "写真を見る(&P)";
			this.menuViewPhoto.Click += new System.EventHandler(this.menu_ClickHandler);
			// 
			// menuViewDiary
			// 
			this.menuViewDiary.Index = 2;
			this.menuViewDiary.Text = "日記(&D)";
			this.menuViewDiary.Click += new System.EventHandler(this.menu_ClickHandler);
			// 
			// menuViewReview
			// 
			this.menuViewReview.Index = 3;
			this.menuViewReview.Text = "おすすめレビュー(&R)";
			this.menuViewReview.Click += new System.EventHandler(this.menu_ClickHandler);
			// 
			// menuSeparator1
			// 
			this.menuSeparator1.Index = 4;
			this.menuSeparator1.Text = "-";
			// 
			// menuSendMessage
			// 
			this.menuSendMessage.Index = 5;
			this.menuSendMessage.Text = "メッセージを送る(&M)";
			this.menuSendMessage.Click += new System.EventHandler(this.menu_ClickHandler);
			// 
			// menuSeparator2
			// 
			this.menuSeparator2.Index = 6;
			this.menuSeparator2.Text = "-";
			// 
			// menuViewMyMixi
			// 
			this.menuViewMyMixi.Index = 7;
			this.menuViewMyMixi.Text = "マイミクシー(&I)";
			this.menuViewMyMixi.Click += new System.EventHandler(this.menu_ClickHandler);
			// 
			// menuViewCommunity
			// 
			this.menuViewCommunity.Index = 8;
			this.menuViewCommunity.Text = "参加コミュニティー(&C)";
			this.menuViewCommunity.Click += new System.EventHandler(this.menu_ClickHandler);
            // 
            // contextFolder
            // 
            this.contextFolder.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                          this.menuExpand,
                                                                          this.menuTour,
                                                                          this.menuProperty});
            // 
            // menuExpand
            // 
            this.menuExpand.DefaultItem = true;
            this.menuExpand.Index = 0;
            this.menuExpand.Text = "展開(&A)";
            this.menuExpand.Click += new System.EventHandler(this.menu_ClickHandler);
            // 
            // menuTour
            // 
            this.menuTour.Index = 1;
            this.menuTour.Text = "巡回(&T)";
            this.menuTour.Click += new System.EventHandler(this.menu_ClickHandler);
            // 
            // menuProperty
            // 
            this.menuProperty.Index = 2;
            this.menuProperty.Text = "プロパティ(&R)";
            this.menuProperty.Click += new System.EventHandler(this.menu_ClickHandler);
            // 
            // MixiObjectContextMenu
            // 
            this.Name = "MixiObjectContextMenu";
            this.Size = new System.Drawing.Size(150, 74);

        }
		#endregion

		/// <summary>
		/// Returns false and shows nothing for any type other than Person, Ashiato or Folder, so
		/// the caller can handle those itself.
		/// </summary>
		public bool ShowPopup(MixiObject obj, Control control, Point point) {
			if(obj.Type == MixiObjectType.Person) {
				this.currentObject = obj;
				this.contextPerson.Show(control, point);
				return true;
			}
			if(obj.Type == MixiObjectType.Ashiato) {
				this.currentObject = ((Ashiato)obj).TargetObject;
				this.contextPerson.Show(control, point);
				return true;
			}
			if(obj.Type == MixiObjectType.Folder) {
				this.currentObject = obj;
				// The same entry is relabelled each time the menu opens, reading collapse or
				// expand from the folder's current state; clicking it flips Expanded.
				this.menuExpand.Text = ((MixiObjectFolder)obj).Expanded ? "折りたたみ(&A)" : "展開(&A)";
				this.contextFolder.Show(control, point);
				return true;
			}
			return false;
		}

		private void menu_ClickHandler(object sender, EventArgs e) {
			// Items without a mapping are ignored.
			if(!this.actions.Contains(sender)) {
				return;
			}
			try {
				if(this.actions[sender] is string) {
					string path = this.actions[sender] + ((MixiPage)this.currentObject).ID;
                    // Any failure here, including a currentObject that is not a MixiPage, is
                    // logged by the catch below.
                    MixiBrowse.MainForm.BrowserPane.OpenPage(Settings.UrlPrefix + path, false);
				}
				else if(this.actions[sender] is Action) {
					Action action = (Action)this.actions[sender];
					// Action entries only act on folders; for any other current object they do
					// nothing.
					if(this.currentObject is MixiObjectFolder) {
						MixiObjectFolder folder = (MixiObjectFolder)this.currentObject;
						switch(action) {
							case Action.Expand:
								folder.Expanded = !folder.Expanded;
								break;
							case Action.Tour:
								MixiBrowse.MainForm.Fire(MainForm.Action.TourSelected);
								break;
							case Action.Property:
								using (SideBarSettingForm form = new SideBarSettingForm(folder)) {
									form.ShowDialog(MixiBrowse.MainForm);
								}
								break;
							default:
								break;
						}
					}
				}
			}
			catch(Exception ex) {
				MixiBrowse.Log.AppendError(ex.ToString(), "サイドバー");
			}
		}
	}
}
