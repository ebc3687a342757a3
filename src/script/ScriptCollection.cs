using System;
using System.Collections;

namespace mixibrowse.script
{
    /// <summary>
    /// Script の集合クラスです。
    /// </summary>
    public class ScriptCollection : CollectionBase
    {
        /// <summary>
        /// ScriptCollection クラスのインスタンスを初期化します。
        /// </summary>
        public ScriptCollection()
        {
        }

        /// <summary>
        /// 指定されたインデックスにある Script を取得します。
        /// </summary>
        public Script this[int index]
        {
            // Throws ArgumentOutOfRangeException for a bad index, and InvalidCastException if a
            // non-Script was added via IList.
            get { return (Script) InnerList[index]; }
        }

        /// <summary>
        /// ScriptCollection オブジェクトの末尾に Script を追加します。
        /// </summary>
        public int Add(Script item) {
            // Writes through InnerList, which skips the CollectionBase OnValidate/OnInsert hooks;
            // a subclass that validates in OnValidate is not checked on these paths.
            return InnerList.Add(item);
        }

        /// <summary>
        /// ScriptCollection オブジェクトの末尾に別の ScriptCollection の要素を追加します。
        /// </summary>
        public void AddRange(ScriptCollection collection) {
            InnerList.AddRange(collection);
        }

        /// <summary>
        /// ScriptCollection オブジェクトの指定したインデックスの位置に Script を挿入します。
        /// </summary>
        public void Insert(int index, Script item) {
            InnerList.Insert(index, item);
        }

        /// <summary>
        /// ScriptCollection オブジェクトから指定した Script を削除します。
        /// </summary>
        public void Remove(Script item) {
            InnerList.Remove(item);
        }

        /// <summary>
        /// ScriptCollection オブジェクトに特定要素が格納されているかどうかを判断します
        /// </summary>
        public bool Contains(Script item) {
            return InnerList.Contains(item);
        }

        /// <summary>
        /// ScriptCollection オブジェクトから特定オブジェクトが出現する最初のインデックスを返します
        /// </summary>
        public int IndexOf(Script item) {
            return InnerList.IndexOf(item);
        }

        /// <summary>
        /// ScriptCollection オブジェクトから Script の配列を返します。
        /// </summary>
        public Script[] ToArray() {
            // Every element must be a Script or the typed array copy throws InvalidCastException.
            return (Script[])InnerList.ToArray(typeof(Script));
        }
    }
}
