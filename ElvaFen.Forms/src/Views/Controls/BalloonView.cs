/*
 * Draws a balloon: a frame image stretched over the whole view, plus an arrow image pinned just
 * under the frame's bottom edge at a horizontal position set by ArrowOriginX. Each call to
 * layoutView builds a new RelativeLayout and replaces Content with it.
 */
using Xamarin.Forms;

using ElvaFen.Forms.Views.Effects;

namespace ElvaFen.Forms.Views.Controls
{
	public class BalloonView : ContentView
	{
		public BalloonView()
		{
			layoutView();
		}

		private static readonly double AllowOffsetX = 4.0;
		private static readonly double AllowOffsetY = 3.0;

		private void layoutView()
		{
			// 「設定おしらせ」バルーン背景ビュー
			Image imgBalloonFrame = new Image { Aspect = Aspect.Fill };

			// デザイン設定 - 5
			string imageName = "img_preview_settingballoon_frame";
			Views.Effects.Controls.SetBackGroundImageName(imgBalloonFrame, imageName);
			// 「設定おしらせ」矢印
			Image imgBalloonAllow = new Image();
			imgBalloonAllow.Source = "img_preview_settingballoon_allow";

			var wrapper = new RelativeLayout();
			wrapper.Children.Add(
				imgBalloonFrame,
				Constraint.RelativeToParent(parent => parent.X),
				Constraint.RelativeToParent(parent => parent.Y),
				Constraint.RelativeToParent(parent => parent.Width),
				Constraint.RelativeToParent(parent => parent.Height)
			);
			// The arrow's left edge is frame X + ArrowOriginX − 4 and its top is frame bottom − 3,
			// so it overlaps the frame by 3. For example, a 200×50 frame at 0,0 with ArrowOriginX
			// 20 puts the arrow at (16, 47).
			wrapper.Children.Add(
				imgBalloonAllow,
				Constraint.RelativeToView(imgBalloonFrame, (parent, sibling) => sibling.X + ArrowOriginX - AllowOffsetX),
				Constraint.RelativeToView(imgBalloonFrame, (parent, sibling) => sibling.Y + sibling.Height - AllowOffsetY),
				null,
				null
			);
			this.Content = wrapper;
		}

		public static readonly BindableProperty ArrowOriginXProperty = BindableProperty.Create(propertyName: nameof(ArrowOriginX), returnType: typeof(double), declaringType: typeof(BalloonView), defaultValue: 0.0, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => ((BalloonView)bindable).ArrowOriginX = (double)newValue);
		public double ArrowOriginX
		{
			get { return (double)GetValue(ArrowOriginXProperty); }
			// A set from code runs layoutView twice: once through the change callback, which calls
			// this setter again, and once here. The inner SetValue repeats the same value, so the
			// callback does not fire again.
			set { SetValue(ArrowOriginXProperty, value); layoutView(); }
		}
	}
}
