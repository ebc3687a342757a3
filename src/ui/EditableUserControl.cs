/*
 * Tracks every live `EditableUserControl` in a static list so that shared edit commands can find
 * the control that currently has focus. Subclasses report focus and whether cut, copy, paste,
 * find, select-all and delete are possible, and they carry those commands out. The constructor
 * adds each instance to the list, and `Dispose` removes it.
 */
using System.Windows.Forms;
using System.Collections;

namespace mixibrowse.ui
{
    /// <summary>
    /// テキストエディット可能なUserControlの抽象クラス
    /// </summary>
    public abstract class EditableUserControl : UserControl
    {
        /// <summary>
        /// Every instance, in creation order, until it is disposed.
        /// </summary>
        protected static ArrayList controls;

        #region virtual method
        // これを操作している時は true を返す
        public abstract bool HasFocus();

        // 操作を制御するためのフラグを出す
        public abstract bool CanCut();
        public abstract bool CanCopy();
        public abstract bool CanPaste();
        public abstract bool CanFind();
        public abstract bool CanSelectAll();
        public abstract bool CanDelete();

        // 操作を実行する
        public abstract void DoCut();
        public abstract void DoCopy();
        public abstract void DoPaste();
        public abstract void DoFind();
        public abstract void DoSelectAll();
        public abstract void DoDelete();
        #endregion

        /// <summary>
        /// フォーカスを持っている EditableUserControl インスタンスを取得します
        /// </summary>
        public static EditableUserControl FocusedControl {
            get {
                // The first control in creation order that reports focus wins, and null means none
                // is focused.
                foreach (EditableUserControl control in controls) {
                    if (control.HasFocus()) {
                        return control;
                    }
                }
                return null;
            }
        }

        public EditableUserControl() {
            if (controls == null) {
                // The list is created lazily by the first instance, so `FocusedControl` must not
                // be read before any control exists.
                controls = new ArrayList();
            }
            // The static list holds a reference to each control until `Dispose` removes it.
            controls.Add(this);
        }

        protected override void Dispose(bool disposing) {
            // Removing a control that isn't in the list does nothing, so repeated `Dispose` calls
            // are harmless here.
            controls.Remove(this);
            base.Dispose(disposing);
        }
    }
}
