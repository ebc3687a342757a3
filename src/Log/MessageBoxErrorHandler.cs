using System;
using System.Windows.Forms; // Form

namespace mixibrowse.Log
{
	/// <summary>
	/// Log.ErrorAppended に紐付いてエラー発生時に MessageBoxを表示する。
	/// </summary>
	public class MessageBoxErrorHandler : IDisposable
	{
		Log log;
		Form form;

		SimpleLogAppendedHandler handler;
		public SimpleLogAppendedHandler Handler{ get{ return this.handler; } }

		/// <summary>
		/// This constructor does not subscribe. Handler is exposed so the caller can attach it.
		/// </summary>
		public MessageBoxErrorHandler( Form form )
		{
			this.form = form;
			handler = new SimpleLogAppendedHandler( ErrorAppended );
		}

		public MessageBoxErrorHandler( Form form, Log log ) : this( form )
		{
			this.log = log;
			log.ErrorAppended += handler;
		}

		/// <summary>
		/// Made with the form alone, it holds no log: the caller detaches Handler itself.
		/// </summary>
		public void Detach()
		{
			if ( log != null )
			{
				log.ErrorAppended -= handler;
			}
		}

		void ErrorAppended( string val, string title )
		{
			// Errors also come from download and tour threads; the box is shown on the form's.
			if ( form.InvokeRequired )
			{
				form.BeginInvoke( handler, new object[] { val, title } );
				return;
			}
			// For example, title "ダウンロード処理" becomes "mixiブラウザ(仮) : ダウンロード処理".
			title = "mixiブラウザ(仮)" + (title != string.Empty ? " : " + title : "" );
			MessageBox.Show( form, val, title );
		}

		public void Dispose()
		{
			Detach();
		}
	}
}
