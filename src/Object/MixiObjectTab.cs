namespace mixibrowse.Object
{
    /// <summary>
    /// MixiObjectTabは、コンポジットオブジェクト用タブを作成します。
    /// </summary>
    public class MixiObjectTab : MixiObjectComposite
    {
        /// <summary>
        /// MixiObjectTabの新しいインスタンスを初期化します。
        /// </summary>
        public MixiObjectTab() : this(string.Empty)
        {
        }
        
        /// <summary>
        /// 指定した名前を持つMixiObjectTabの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="n">MixiObjectTabの名前を表す文字列。</param>
        public MixiObjectTab(string n) : base(n, MixiObjectType.Tab)
        {
        }
    }
}
