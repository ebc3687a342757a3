// Stand-in for the RebarDotNet rebar control library (a wrapper of the Windows rebar common
// control, not served by NuGet). It lays each band's child out in a row of its own, with the
// band's caption to its left.
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace RebarDotNet
{
	public enum GripperSettings
	{
		Always,
		Auto,
		Never,
	}

	/// <summary>
	/// Layout here reads only Child, Caption, MinHeight and MaxHeight, so GripSettings, Header,
	/// IdealWidth, Integral and Width have no effect, whereas the Windows rebar control uses them
	/// for the gripper, header, ideal width, height step and band width.
	/// </summary>
	public class BandWrapper
	{
		public Control Child;
		public string Caption = "";
		public GripperSettings GripSettings;
		public int Header;
		public int IdealWidth;
		public int Integral;
		public int MaxHeight;
		public int MinHeight;
		public int Width;
	}

	public class BandCollection : CollectionBase
	{
		readonly RebarWrapper owner;

		internal BandCollection(RebarWrapper owner)
		{
			this.owner = owner;
		}

		public BandWrapper this[int index]
		{
			get { return (BandWrapper)InnerList[index]; }
		}

		public int Add(BandWrapper band)
		{
			int index = InnerList.Add(band);
			owner.PerformLayout();
			return index;
		}
	}

	public class RebarWrapper : Control
	{
		const int Gap = 2;
		readonly BandCollection bands;

		public RebarWrapper()
		{
			bands = new BandCollection(this);
		}

		public BandCollection Bands
		{
			get { return bands; }
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int top = Gap;
			foreach (BandWrapper band in bands) {
				if (band.Child == null) {
					continue;
				}
				int left = Gap + CaptionWidth(band);
				int height = System.Math.Max(band.MinHeight, band.Child.Height);
				if (band.MaxHeight > 0) {
					height = System.Math.Min(height, band.MaxHeight);
				}
				band.Child.SetBounds(left, top, System.Math.Max(ClientSize.Width - left - Gap, 0), height);
				top += height + Gap;
			}
			if (Height != top && Dock != DockStyle.Fill) {
				Height = top;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			foreach (BandWrapper band in bands) {
				if (band.Child != null && band.Caption != "") {
					TextRenderer.DrawText(e.Graphics, band.Caption, Font,
						new Point(Gap, band.Child.Top + 2), ForeColor);
				}
			}
		}

		int CaptionWidth(BandWrapper band)
		{
			if (band.Caption == "") {
				return 0;
			}
			return TextRenderer.MeasureText(band.Caption, Font).Width + Gap;
		}
	}
}
