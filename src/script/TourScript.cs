/*
 * Runs one tour script for one folder. When run, it asks the script for a list of pages through
 * `GetTourPages`. `Tour` downloads each page in order and passes it to the script's `Check`. The
 * results are merged into the folder's children, with the script's `IsSameObject` used to spot
 * items already present. The tour stops at the first page that brings no more new items than known
 * ones.
 */
using System;
using mixibrowse.Object;
using System.Collections;

namespace mixibrowse.script
{
    public class TourScript : Script
    {
        MixiPageCache cache;
        MixiObjectFolder folder;
        /// <summary>
        /// This stays null until `Run` succeeds, and `Tour` does nothing while it is null.
        /// </summary>
        string[] pageList;

        public TourScript(MixiObjectFolder folder, MixiPageCache cache) {
            this.cache = cache;
            this.folder = folder;
            typeNamespace = "tour";
            referUtilScript = true;
            globalItems["cache"] = "mixibrowse.Object.MixiPageCache";
        }

        public override void Run() {
            // `base.Run` leaves the script not running when compilation failed or the class is
            // missing, and in that case the page list is not fetched.
            base.Run();
            if (!IsRunning) {
                return;
            }

            object urllist = Invoke("GetTourPages", new object[0]);
            // A return value that can't be converted throws `InvalidCastException`, which
            // `TourScriptCollection.SetScript` catches. An element that isn't a string fails the
            // typed `ToArray` the same way.
            ArrayList arr = ConvertObjectToArrayList(urllist);
            pageList = (string[]) arr.ToArray(typeof(string));
        }

        protected override object GlobalInstanceHandler(string name) {
            switch (name) {
            case "cache":
                return cache;
            default:
                throw new Microsoft.Vsa.VsaException(Microsoft.Vsa.VsaError.GlobalInstanceInvalid);
            }
        }
        
        public void Tour() {
            if (!folder.TourEnabled) {
                return;
            }

            if (pageList == null) {
                return;
            }

            foreach(string url in pageList) {
                string newUrl = url;
                if (!newUrl.StartsWith("http://")) {
                    newUrl = Settings.UrlPrefix + newUrl;
                }

                string html = GetHtml(newUrl);

                // Pages are visited in list order, so later pages are fetched only while earlier
                // ones keep returning mostly new items.
                if (!TourOnePage(newUrl, html)) {
                    return;
                }
            }
        }

        // ページを巡回し、新規アイテムの数が既存アイテムの数より多ければ true を返す
        private bool TourOnePage(string url, string html) {
            int newCount = 0, existsCount = 0;

            object[] checkArgs = { url, html };
            // A `DBNull` result from `Check` means nothing was found, and the page counts as worth
            // continuing past.
            ArrayList objs = ConvertObjectToArrayList(Invoke("Check", checkArgs));
            if (objs == null) {
                return true;
            }
            for (int i = 0; i < objs.Count; i++) {
                MixiObject obj = objs[i] as MixiObject;
                if (obj != null) {
                    if ((obj is MixiObjectLink || obj is MixiPage)) {
                        // The index passed in is the item's position in the page, which
                        // `PrepareInsert` compares against positions in the folder.
                        bool insert = PrepareInsert(obj, i);
                        if (obj is MixiPage) {
                            MixiPage fillingPage = (MixiPage)obj;
                            // The cached page for this page is used as the stored object, with the
                            // freshly parsed values copied onto it, so the folder refers to the
                            // cache's instance.
                            obj = fillingPage.GetCachedPage(this.cache);
                            fillingPage.CopyValuesTo(obj);
                        }

                        if (insert) {
                            MixiObjectLink link;
                            if (obj is MixiObjectLink) {
                                link = (MixiObjectLink)obj;
                            }
                            else {
                                link = new MixiObjectLink((MixiPage)obj);
                            }
                            // Clamping the position to the current count lets a page longer than
                            // the folder append at the end.
                            folder.Children.Insert(Math.Min(i, folder.Children.Count), link);
                            newCount++;
                        }
                        else {
                            existsCount++;
                        }
                    }
                }
            }
            // For example, 3 new against 2 existing continues the tour, while 2 against 2 stops
            // it.
            return newCount > existsCount;
        }

        /// <summary>
        /// This compares `obj` against every child through the script's `IsSameObject`. A match at
        /// the same index means skip the insert, and a match elsewhere is removed. Because later
        /// matches overwrite the flag, the last match found decides the result.
        /// </summary>
        private bool PrepareInsert(MixiObject obj, int index) {
            bool insert = true;
            // Removing at i shifts later children left, so i steps back to compare the child that
            // moved into its place.
            for (int i = 0; i < folder.Children.Count; i++) {
                MixiObject child;
                if (folder.Children[i].Type == MixiObjectType.Link) {
                    try {
                        // A link whose target lookup throws `NullReferenceException` is skipped
                        // and never compared.
                        child = ((MixiObjectLink)folder.Children[i]).TargetObject;
                    } catch (NullReferenceException) {
                        continue;
                    }
                }
                else {
                    child = folder.Children[i];
                }

                object[] args = { obj, child };
                // The script must return a boolean here, otherwise the cast throws.
                if ((bool)Invoke("IsSameObject", args)) {
                    if (index == i) {
                        // 位置もおなじなら挿入しない
                        insert = false;
                    }
                    else {
                        // そうでないなら今ある項目を削除
                        insert = true;
                        folder.Children.RemoveAt(i);
                        i--;
                    }
                }
            }
            return insert;
        }
        
        public string GetHtml(string url) {
            Http.HttpPage page = Http.HttpRequestCenter.Instance.GetHttpPage(url);

            // HTML を取得
            try {
                // A thread abort stops the download before the abort continues, so no request is
                // left running.
                page.Download(Http.HttpPageRequestType.MANUAL);
            }
            catch (System.Threading.ThreadAbortException ex) {
                page.Stop();
                throw ex;
            }

            // ページダウンロードできなかったとき
            string html = page.Contents;
            // Both failure cases set `LastUpdate` to `DateTime.MinValue` before throwing. Either
            // failure ends the whole `Tour`, because the exception isn't caught there.
            if (html == "") {
                page.LastUpdate = DateTime.MinValue;
                throw new Exception("HTML が正しく取得できませんでした");
            }

            // ログオンできていないとき
            System.Text.RegularExpressions.Regex logoffHtmlReg
                = new System.Text.RegularExpressions.Regex("<img src=\"?http://img.mixi.jp/img/title4_top.gif");
            // A match against the logged-out top-page image means the session has ended, so the
            // HTML is rejected even though it downloaded.
            if (logoffHtmlReg.IsMatch(html)) {
                page.LastUpdate = DateTime.MinValue;
                throw new Exception("mixi にログオンしていないため正しく取得できませんでした。");
            }

            return html;
        }
    }
}
