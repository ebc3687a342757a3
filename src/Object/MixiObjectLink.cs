/*
 * A tree leaf that points at a cached page, found by the TargetID and TargetType values in the
 * base value store. When either value is set while the other is present, the link fetches the page
 * from MixiBrowse.PageCache. It then moves its ValueChanged subscription from the old page to the
 * new one. Those page changes are raised again through TargetValueChanged, with the link as
 * sender. Display text comes from the parent folder's tour script when its GetDisplayText call
 * succeeds, and otherwise from the target page.
 */
using System;

using mixibrowse.script;

namespace mixibrowse.Object
{
    /// <summary>
    /// リンクオブジェクトは、page.jsで抽出されたページをリンクするオブジェクトです。
    /// 抽出されるのは文字列ですが、実際に保持されているのはオブジェクトだけのインスタンスです。
    /// 下記の<see cref="TargetType"/>を指定することで、どの種類のページを指すのかを知らせます。
    /// </summary>
    /// <seealso cref="TargetType"/>
    /// <seealso cref="TargetObject"/>
    public class MixiObjectLink : MixiObjectLeaf
    {
        protected MixiPage targetObject;
        /// <summary>
        /// Backing delegate for TargetValueChanged, invoked only from TargetValueChangedHandler.
        /// </summary>
        private ValueChangedEventHandler h;

        /// <summary>
        /// objectTypeに設定したページの値が更新された時に発生します。
        /// </summary>
        public event ValueChangedEventHandler TargetValueChanged
        {
            add {
                h += value;
            }
            remove {
                h -= value;
            }
        }

        /// <summary>
        /// MixiObjectLink オブジェクトが参照するページのIDを取得または設定します。
        /// </summary>
        public string TargetID
        {
            get {
                return GetValue("TargetID");
            }
            set {
                SetValue("TargetID", value);
            }
        }

        /// <summary>
        /// MixiObjectLink オブジェクトが参照する MixiPage オブジェクトの種類を取得または設定します。
        /// </summary>
        public MixiObjectType TargetType
        {
            get {
                return MixiObject.StringToType(GetValue("TargetType"));
            }
            set {
                SetValue("TargetType", value);
            }
        }

        /// <summary>
        /// MixiObjectLink オブジェクトが参照する MixiPage オブジェクトを返します。
        /// </summary>
        public MixiPage TargetObject
        {
            get {
                return targetObject;
            }
        }

        /// <summary>
        /// MixiObjectLinkの新しいインスタンスを初期化します。
        /// </summary>
        public MixiObjectLink() : this(MixiObjectType.Link)
        {
        }
        
        /// <summary>
        /// 指定したタイプを持つMixiObjectLinkの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="type">このオブジェクトのタイプ。</param>
        public MixiObjectLink(MixiObjectType type) : this(string.Empty, type)
        {
        }
        /// <summary>
        /// 指定した名前を持つMixiObjectLinkの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="name">MixiObjectLinkの名前を表す文字列。</param>
        public MixiObjectLink(string name) : this(name, MixiObjectType.Link)
        {
        }

        /// <summary>
        /// Created once per instance, so the same delegate can be both added to and removed from a
        /// page's ValueChanged event.
        /// </summary>
        private ValueChangedEventHandler targetValueChangedHandler = null;

        /// <summary>
        /// 指定した名前とタイプを持つMixiObjectLinkの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="name">MixiObjectLinkの名前を表す文字列。</param>
        /// <param name="type">このオブジェクトのタイプ。</param>
        public MixiObjectLink(string name, MixiObjectType type) : base(name, type)
        {
            targetValueChangedHandler = new ValueChangedEventHandler(TargetValueChangedHandler);
        }

        /// <summary>
        /// 指定したページを参照するMixiObjectLinkの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="page">参照するページ。</param>
        public MixiObjectLink(MixiPage page) : this()
        {
            if (page == null) {
                throw new ArgumentNullException();
            }
            // SetTarget clears any earlier target, then sets the ID and then the type; the page
            // lookup happens on the second of those sets.
            SetTarget(page.ID, page.Type);
        }

        internal override void SetValue(string key, object val)
        {
            // The base store is updated first, so the getters below already return the new value
            // when the page is looked up.
            base.SetValue(key, val);
            if (key=="TargetID") {
                // While only the ID is set, nothing is looked up; the lookup runs once both keys
                // exist.
                if (Contains("TargetType")) {
                    MixiPage oldObj = targetObject;
                    targetObject = MixiBrowse.PageCache.GetPage(TargetID, TargetType);
                    TargetObjectChanged(oldObj, targetObject);
                }
            } else if (key=="TargetType") {
                if (Contains("TargetID")) {
                    MixiPage oldObj = targetObject;
                    targetObject = MixiBrowse.PageCache.GetPage(TargetID, TargetType);
                    TargetObjectChanged(oldObj, targetObject);
                }
            }
        }

        /// <summary>
        /// ターゲットを解除します。
        /// </summary>
        public void SetTargetNull()
        {
            // The old page is unsubscribed through TargetObjectChanged, which subclasses may
            // override.
            Remove("TargetID"); Remove("TargetType");
            MixiPage oldTarget = targetObject;
            targetObject = null;
            TargetObjectChanged(oldTarget, null);
        }
        
        /// <summary>
        /// ターゲットを再設定します。
        /// </summary>
        /// <param name="id">参照ページのID</param>
        /// <param name="type">参照ページのオブジェクトタイプ</param>
        public void SetTarget(string id, MixiObjectType type)
        {
            // Example: without clearing, a link to Diary 10 retargeted to Person 7 would first
            // look up ID 7 as a Diary page, before the type changes.
            SetTargetNull();
            TargetID = id;
            TargetType = type;
        }
        
        /// <summary>
        /// ターゲットが変更された際の動作を設定します。これを上書きすることでカスタマイズしたターゲットを実現することができます。
        /// </summary>
        /// <param name="oldObject">変更前のターゲット</param>
        /// <param name="newObject">変更後のターゲット</param>
        protected virtual void TargetObjectChanged(MixiPage oldObject, MixiPage newObject)
        {
            // ValueChangedイベントのハンドラ関連付けを解除
            if (oldObject!=null) {
                // Unsubscribing the old page stops a retargeted link from passing on that page's
                // later changes.
                oldObject.ValueChanged -= targetValueChangedHandler;
            }
            // ターゲットのValueChangedイベントを取り扱うハンドラを関連付け
            if (newObject!=null) {
                newObject.ValueChanged += targetValueChangedHandler;
            }
        }
        private void TargetValueChangedHandler(MixiObject sender, string name, string val)
        {
            if (h!=null) {
                // The link, not the page, is passed as sender; the name and value come from the
                // page's event.
                h(this, name, val);
            }
        }
        internal virtual string GetDisplayText()
        {
            // The tour script is used only for links placed directly in a folder that has a bound
            // script.
            if (parent is MixiObjectFolder && ((MixiObjectFolder)parent).TourScript!=null) {
                TourScript script = ((MixiObjectFolder)parent).TourScript;
                try {
                    // ArgumentException and NullReferenceException from the call are swallowed and
                    // fall through to the page text; only a non-string result is logged.
                    return (string) script.Invoke("GetDisplayText", new object[0]);
                } catch (ArgumentException) {
                } catch (NullReferenceException) {
                } catch (InvalidCastException) {
                    MixiBrowse.Log.AppendError(script.SourcePath + "の GetDisplayText の戻り値が文字列ではありませんでした。", "スクリプト");
                }
            }
            {
                // parentがMixiObjectFolderでないか、メソッドが見つからなかった場合
                return (targetObject!=null) ? targetObject.GetDisplayText() : string.Empty;
            }
        }
    }
}
