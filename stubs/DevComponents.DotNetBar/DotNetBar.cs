// Stand-in for DevComponents' DotNetBar controls, which can't be had here: only the members that NeroBurner
// calls. The bar draws its progress item filled to its Value in the chunk colours; the balloon tip shows a
// control's caption and text through WinForms' own ToolTip while the mouse rests on the control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public enum eDotNetBarStyle { Office2003 }
	public enum eBorderType { None, SingleLine }
	public enum eMenuVisibility { VisibleAlways }

	/// <summary>
	/// Style and BackgroundImageAlpha are stored but never read in this stub, whereas DotNetBar
	/// draws the bar according to them.
	/// </summary>
	public class Bar : Control
	{
		public readonly List<BaseItem> Items = new List<BaseItem>();
		public eDotNetBarStyle Style;
		public byte BackgroundImageAlpha;

		// lays the items out side by side, a stretched one taking the rest of the width
		public void RecalcSize()
		{
			int x = 0;
			foreach (BaseItem item in this.Items)
			{
				item.ContainerControl = this;
				item.Bounds = new Rectangle(x, 0, item.Stretch ? this.ClientSize.Width - x : item.Width, this.ClientSize.Height);
				x = item.Bounds.Right;
			}
			this.Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.RecalcSize();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			foreach (BaseItem item in this.Items)
				if (item.Bounds.Width > 0 && item.Bounds.Height > 0)
					item.Paint(e.Graphics);
		}
	}

	public class BaseItem
	{
		internal Control ContainerControl;
		internal Rectangle Bounds;
		public string Name;
		public string Text;
		public eDotNetBarStyle Style;
		public eMenuVisibility MenuVisibility;
		public bool RecentlyUsed;
		public bool Stretch;
		public int Width;

		internal virtual void Paint(Graphics graphics)
		{
		}
	}

	public class ItemColor
	{
		public Color Color;
	}

	public class ItemStyle
	{
		public StringAlignment Alignment;
		public ItemColor BackColor1 = new ItemColor();
		public ItemColor BackColor2 = new ItemColor();
		public ItemColor ForeColor = new ItemColor();
		public eBorderType Border;
		public int GradientAngle;
	}

	public class ProgressBarItem : BaseItem
	{
		public readonly ItemStyle BackgroundStyle = new ItemStyle();
		public Color ChunkColor;
		public Color ChunkColor2;
		public int ChunkGradientAngle;
		private int value;

		public int Value
		{
			get { return this.value; }
			set
			{
				this.value = value;
				if (this.ContainerControl != null)
					this.ContainerControl.Invalidate();
			}
		}

		internal override void Paint(Graphics graphics)
		{
			using (Brush back = new LinearGradientBrush(this.Bounds, this.BackgroundStyle.BackColor1.Color, this.BackgroundStyle.BackColor2.Color, this.BackgroundStyle.GradientAngle))
				graphics.FillRectangle(back, this.Bounds);
			// The fill assumes a fixed 0 to 100 scale and clamps only the top, so a Value of 150
			// fills the whole item; DotNetBar's ProgressBarItem instead measures Value against its
			// Minimum and Maximum properties.
			Rectangle chunk = new Rectangle(this.Bounds.X, this.Bounds.Y, this.Bounds.Width * Math.Min(this.value, 100) / 100, this.Bounds.Height);
			if (chunk.Width > 0)
				using (Brush brush = new LinearGradientBrush(chunk, this.ChunkColor, this.ChunkColor2, this.ChunkGradientAngle))
					graphics.FillRectangle(brush, chunk);
			if (this.BackgroundStyle.Border == eBorderType.SingleLine)
				using (Pen pen = new Pen(this.BackgroundStyle.ForeColor.Color))
					graphics.DrawRectangle(pen, this.Bounds.X, this.Bounds.Y, this.Bounds.Width - 1, this.Bounds.Height - 1);
		}
	}

	public class BalloonTip
	{
		private readonly ToolTip toolTip = new ToolTip();
		private readonly Hashtable captions = new Hashtable();
		private readonly Font captionFont = new Font(Control.DefaultFont, FontStyle.Bold);
		public Image CaptionImage;

		public BalloonTip()
		{
			this.toolTip.ShowAlways = true;
			this.toolTip.OwnerDraw = true;
			this.toolTip.Popup += new PopupEventHandler(this.toolTip_Popup);
			this.toolTip.Draw += new DrawToolTipEventHandler(this.toolTip_Draw);
		}

		public void SetBalloonCaption(Control control, string caption)
		{
			this.captions[control] = caption;
		}

		public void SetBalloonText(Control control, string text)
		{
			this.toolTip.SetToolTip(control, text);
		}

		private string Caption(Control control)
		{
			return (string)this.captions[control] ?? "";
		}

		private int TextTop
		{
			get { return 8 + Math.Max(this.CaptionImage == null ? 0 : this.CaptionImage.Height, this.captionFont.Height) + 4; }
		}

		private void toolTip_Popup(object sender, PopupEventArgs e)
		{
			string caption = this.Caption(e.AssociatedControl);
			Size captionSize = TextRenderer.MeasureText(caption, this.captionFont);
			Size textSize = TextRenderer.MeasureText(this.toolTip.GetToolTip(e.AssociatedControl), Control.DefaultFont);
			int imageWidth = this.CaptionImage == null ? 0 : this.CaptionImage.Width + 4;
			e.ToolTipSize = new Size(Math.Max(imageWidth + captionSize.Width, textSize.Width) + 16, this.TextTop + textSize.Height + 8);
		}

		private void toolTip_Draw(object sender, DrawToolTipEventArgs e)
		{
			e.DrawBackground();
			e.DrawBorder();
			int x = 8;
			if (this.CaptionImage != null)
			{
				e.Graphics.DrawImage(this.CaptionImage, x, 8);
				x += this.CaptionImage.Width + 4;
			}
			e.Graphics.DrawString(this.Caption(e.AssociatedControl), this.captionFont, SystemBrushes.InfoText, x, 8);
			e.Graphics.DrawString(e.ToolTipText, Control.DefaultFont, SystemBrushes.InfoText, 8, this.TextTop);
		}
	}
}
