/*
 * Keeps pages on disk as one text file per ID, named "<id>.txt" in a directory per page type. Each
 * line is "key:value", and a line that starts with a space continues the value above it.
 * MixiPageSingleTypeCache first indexes the existing files with null entries and reads a file only
 * when that ID is first requested. After reading, it registers the page and subscribes to
 * ValueChanged, so every later change rewrites the whole file. MixiPageCache owns four of these
 * caches in subdirectories and sends each request to the one whose type matches.
 */
using System;
using System.IO;
using System.Collections;

namespace mixibrowse.Object
{
    public class MixiPageSingleTypeCache
    {
        /// <summary>
        /// Maps page ID to its MixiPage, or to null when the file exists but has not been read yet.
        /// </summary>
        private Hashtable hash;
        private string cachePath;
        private MixiObjectType cacheType;
        public MixiObjectType CacheType {
            get {
                return cacheType;
            }
        }

        public MixiPageSingleTypeCache(string path, MixiObjectType type)
        {
            hash = new Hashtable();
            cachePath = path;
            cacheType = type;
            // Creating the directory first keeps LoadIndex's Directory.GetFiles from failing on a
            // fresh cache path.
            if (!Directory.Exists(cachePath)) {
                Directory.CreateDirectory(cachePath);
            }
            LoadIndex();
        }

        private void LoadIndex() {
            string[] files = Directory.GetFiles(cachePath);
            foreach (string file in files) {
                // A file "42.txt" is indexed under "42". Files of any extension are indexed, but
                // pages are only read from "<id>.txt".
                string id = System.IO.Path.GetFileNameWithoutExtension(file);
                hash[id] = null;
            }
        }

        /// <summary>
        /// Copies the page's file into its values through SetValue. File.OpenText throws if the
        /// file is missing.
        /// </summary>
        internal void Load(MixiPage page) {

            // An empty key is skipped, mid-file and when the file ends, so an empty file sets
            // nothing.
            string key = string.Empty;
            string val = string.Empty;
            string line;

            using ( StreamReader r = File.OpenText(GetPageCachePath(page)) ) {
                while (true) {
                    line = r.ReadLine();
                    if (line==null) {
                        if (key!=string.Empty) {
                            page.SetValue(key, val);
                        }
                        break;
                    }
                    if (!line.StartsWith(" ")) {
                        if (key!=string.Empty) {
                            page.SetValue(key, val);
                        }
                        // The key ends at the first colon, so the line "Name:a:b" gives key "Name"
                        // and value "a:b".
                        key = line.Substring(0, line.IndexOf(':'));
                        val = line.Substring(line.IndexOf(':')+1);
                    } else {
                        // 複数行の場合はスペースが付き前行と繋がります。
                        val = val + "\r\n" + line.Substring(1);
                    }
                }
            }
        }

        /// <summary>
        /// Every registered page of this type shares this handler. Senders of another type are
        /// ignored, and the rest are saved in full on each change.
        /// </summary>
        public void OnValueChanged(mixibrowse.Object.MixiObject sender, string key, string val) {
            if (sender.Type != cacheType) {
                return; // このページのValueChangedイベントではないので無視します。
            }
            MixiPage page = sender as MixiPage;
            Save(page);
        }

        private void Save(MixiPage page) {
            // Overwrites the file, so keys no longer on the page disappear from it.
            using( StreamWriter w = new StreamWriter(GetPageCachePath(page)) ) {
                foreach (string key in page.GetValueKeys()) {
                    string val = page.GetValue(key);
                    // Each line break in a value, "\r\n", "\n" or a lone "\r", is followed by a space,
                    // which Load reads as a continuation line.
                    w.WriteLine(key + ":" + System.Text.RegularExpressions.Regex.Replace(val, "\r(?!\n)|\n", "$0 "));
                }
            }
        }

        private string GetPageCachePath(MixiPage page) {
            // ID "42" maps to "<cachePath>\42.txt".
            return Path.Combine(cachePath, page.ID)+".txt";
        }

        /// <summary>
        /// ハッシュテーブルと同様に、シングルタイプキャッシュのインデクサを公開します。
        /// </summary>
        public MixiPage this[string id] {
            get {
                // Uses createNew true, so an unknown ID yields a new page that is already saved.
                return GetCache(id, true);
            }
        }

        public bool HasCache(string id) {
            // True for IDs found as files, even before they are read.
            return hash.Contains(id);
        }

        public MixiPage GetCache(string id, bool createNew) {
            
            if (hash.Contains(id)) {
                // The file is loaded before RegisterPage attaches the ValueChanged handler, so the
                // handler is not attached while the file's values are being set.
                if (hash[id]==null) { // まだ読み込まれていない
                    MixiPage newObject = MixiPage.Create(this.cacheType, id);
                    Load(newObject);
                    RegisterPage(newObject);
                }
                return (MixiPage) hash[id];
            } else if (createNew) {
                // A brand-new page is registered and written at once, giving it a file with
                // whatever values it has.
                MixiPage newObject = MixiPage.Create(this.cacheType, id);
                Add(newObject);

                return newObject;
            } else {
                return null;
            }
        }

        private void RegisterPage(MixiPage page)
        {
            // A null placeholder from LoadIndex counts as free, which lets GetCache fill it. An ID
            // that already has a loaded page is rejected.
            if (page.Type != cacheType) {
                throw new ArgumentException(cacheType + "のみしか追加できません");
            } else if (hash.Contains(page.ID) && hash[page.ID]!=null) {
                throw new ArgumentException("ID '" + page.ID + "' は既に追加されています");
            }
            hash[page.ID] = page;

            // ValueChanged時にファイルに自動保存できるようにイベントハンドラを設定します。
            page.ValueChanged += new ValueChangedEventHandler(OnValueChanged);
        }

        /// <summary>
        /// ページオブジェクトを追加し、ファイルに保存します。
        /// </summary>
        public void Add(MixiPage page) {
            // The checks in RegisterPage run before anything is written, so a rejected page leaves
            // no file.
            RegisterPage(page);
            Save(page);
        }
    }

    /// <summary>
    /// 各ページのデータを保存し取得・保持するオブジェクトです。
    /// </summary>
    public class MixiPageCache 
    {
        private string cachePath;
        private MixiPageSingleTypeCache[] singleTypeCaches;

        public MixiPageCache(string path) {
            cachePath = path;
            // Only these four types are cached. HasCache, GetPage and LoadPage throw
            // ArgumentException for any other type.
            singleTypeCaches = new MixiPageSingleTypeCache[] {
                new MixiPageSingleTypeCache(Path.Combine(path, "person"), MixiObjectType.Person),
                new MixiPageSingleTypeCache(Path.Combine(path, "community"), MixiObjectType.Community),
                new MixiPageSingleTypeCache(Path.Combine(path, "diary"), MixiObjectType.Diary),
                new MixiPageSingleTypeCache(Path.Combine(path, "communitybbs"), MixiObjectType.CommunityBBS)
            };
        }

        public bool HasCache(string id, MixiObjectType type)
        {
            foreach (MixiPageSingleTypeCache c in singleTypeCaches) {
                if (c.CacheType == type) {
                    // The first cache with the matching type answers.
                    return c.HasCache(id);
                }
            }
            throw new ArgumentException(type+" はキャッシュされていません");
        }

        internal MixiPage GetPage(string id, MixiObjectType type) {
            // Delegates with createNew true, so a missing page is created and saved.
            return GetPage(id, type, true);
        }

        internal MixiPage GetPage(string id, MixiObjectType type, bool createNew) {
            foreach (MixiPageSingleTypeCache c in singleTypeCaches) {
                if (c.CacheType == type) {
                    return c.GetCache(id, createNew);
                }
            }
            throw new ArgumentException(type+" はキャッシュされていません");
        }

        /// <summary>
        /// PersonObjectを取得します。ページが存在しなければ、新しいオブジェクトが生成され返されます。
        /// </summary>
        public Person GetPerson(string id) {
            return GetPerson(id, true);
        }

        /// <summary>
        /// PersonObjectを取得します。createNewは、ページが存在しない場合に新規作成するかを設定します。
        /// </summary>
        public Person GetPerson(string id, bool createNew) {
            return (Person) GetPage(id, MixiObjectType.Person, createNew);
        }


        /// <summary>
        /// CommunityObjectを取得します。ページが存在しなければ、新しいオブジェクトが生成され返されます。
        /// </summary>
        public Community GetCommunity(string id) {
            return GetCommunity(id, true);
        }

        /// <summary>
        /// CommunityObjectを取得します。createNewは、ページが存在しない場合に新規作成するかを設定します。
        /// </summary>
        public Community GetCommunity(string id, bool createNew) {
            return (Community) GetPage(id, MixiObjectType.Community, createNew);
        }


        /// <summary>
        /// CommunityBBSObjectを取得します。ページが存在しなければ、新しいオブジェクトが生成され返されます。
        /// </summary>
        public CommunityBBS GetCommunityBBS(string id) {
            return GetCommunityBBS(id, true);
        }

        /// <summary>
        /// CommunityBBSObjectを取得します。createNewは、ページが存在しない場合に新規作成するかを設定します。
        /// </summary>
        public CommunityBBS GetCommunityBBS(string id, bool createNew) {
            return (CommunityBBS) GetPage(id, MixiObjectType.CommunityBBS, createNew);
        }


        /// <summary>
        /// DiaryObjectを取得します。ページが存在しなければ、新しいオブジェクトが生成され返されます。
        /// </summary>
        public Diary GetDiary(string id) {
            return GetDiary(id, true);
        }

        /// <summary>
        /// DiaryObjectを取得します。createNewは、ページが存在しない場合に新規作成するかを設定します。
        /// </summary>
        public Diary GetDiary(string id, bool createNew) {
            return (Diary) GetPage(id, MixiObjectType.Diary, createNew);
        }

        /// <summary>
        /// Reads values from the matching type's file into the given page without registering it,
        /// so later changes to that page are not saved by this call.
        /// </summary>
        public void LoadPage(MixiPage page)
        {
            foreach(MixiPageSingleTypeCache c in singleTypeCaches) {
                if (c.CacheType == page.Type) {
                    c.Load(page);
                    return;
                }
            }
            throw new ArgumentException(page.Type+" はキャッシュされていません");
        }
    }
}
