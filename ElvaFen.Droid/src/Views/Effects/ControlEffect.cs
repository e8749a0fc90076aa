/*
 * Applies attached properties from the shared Controls class to the native Android view behind a
 * Xamarin.Forms element. On attach it wires a Touch handler that runs the touch-down,
 * touch-up-inside and touch-up-outside commands. It then styles the view by element kind:
 * state-list backgrounds and text colors for buttons, a background and selected state for images,
 * and max lines with an end ellipsis for labels. Later property changes rerun only the update that
 * matches the changed property, and detaching removes the Touch handler. Each override logs
 * exceptions instead of letting them escape.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ElvaFen.Droid.Common;
using ElvaFen.Droid.Views.Effects;
using ElvaFen.Forms.Views.Effects;
using ElvaFen.Models.Log;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Android.Widget.Button;

[assembly: ResolutionGroupName(Controls.ResolutionGroupName)]
[assembly: ExportEffect(typeof(ControlEffect), "Control")]
namespace ElvaFen.Droid.Views.Effects
{
    using Controls = global::ElvaFen.Forms.Views.Effects.Controls;

    /// <summary>
    /// Registered under the resolution group name from Controls, with the effect name "Control".
    /// </summary>
    public class ControlEffect
        : PlatformEffect
    {
        // The one Touch handler this effect has added to its control, until it is detached.
        private EventHandler<Android.Views.View.TouchEventArgs> _touchHandler;

        protected override void OnAttached()
        {
            try
            {
                // Without an Element there is nothing to read the attached properties from, so
                // nothing is wired.
                if (Element == null)
                {
                    return;
                }

                InitCommonStyle();
                // Button is tested before Image and Label, and only the first match is styled. Any
                // other element gets only the touch wiring.
                if (Element is Xamarin.Forms.Button)
                {
                    InitButtonStyle();
                }
                else if (Element is Image)
                {
                    InitImageStyle();
                }
                else if (Element is Label)
                {
                    InitLabelStyle();
                }
            }
            catch (Exception ex)
            {
                DebugLog.Error(this, ex);
            }
        }

        /// <summary>
        /// Clearing the stored handler lets a later attach add it again, since UpdateTouchCommand
        /// adds one only while the field is null.
        /// </summary>
        protected override void OnDetached()
        {
            try
            {
                if (_touchHandler != null && Control != null)
                {
                    Control.Touch -= _touchHandler;
                }
                _touchHandler = null;
            }
            catch (Exception ex)
            {
                DebugLog.Error(this, ex);
            }
        }

        /// <summary>
        /// The base call runs before the styling updates. Each update checks the property name and
        /// ignores unrelated changes.
        /// </summary>
        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            try
            {
                base.OnElementPropertyChanged(args);

                UpdateCommonStyle(args);
                if (Element is Xamarin.Forms.Button)
                {
                    UpdateButtonStyle(args);
                }
                else if (Element is Image)
                {
                    UpdateImageStyle(args);
                }
                else if (Element is Label)
                {
                    UpdateLabelStyle(args);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Error(this, ex);
            }
        }

        private void InitCommonStyle()
        {
            var control = Control;
            if (control == null)
            {
                return;
            }

            // Touch wiring applies to any native control, not only the three styled element kinds.
            UpdateTouchCommand(control);
        }

        private void UpdateCommonStyle(PropertyChangedEventArgs args)
        {
            var control = Control;
            if (control == null)
            {
                return;
            }

            // Parameter changes need no rewiring, because the handler reads each command and its
            // parameter from Element at the moment of the touch.
            if (args.PropertyName == Controls.TouchDownCommandProperty.PropertyName
                || args.PropertyName == Controls.TouchUpInsideCommandProperty.PropertyName
                || args.PropertyName == Controls.TouchUpOutsideCommandProperty.PropertyName)
            {
                UpdateTouchCommand(control);
            }
        }

        /// <summary>
        /// The Touch handler is only attached if at least one command is set when this runs, and
        /// only once, so setting a command later re-enters here and adds no other handler.
        /// </summary>
        private void UpdateTouchCommand(Android.Views.View view)
        {
            var touchDownCommand = Controls.GetTouchDownCommand(Element);
            var touchUpInsideCommand = Controls.GetTouchUpInsideCommand(Element);
            var touchUpOutsideCommand = Controls.GetTouchUpOutsideCommand(Element);
            // Commands are read here only to decide whether to attach. A command replaced later
            // takes effect on the next touch without rewiring.
            if (_touchHandler == null
                && (touchDownCommand != null
                || touchUpInsideCommand != null
                || touchUpOutsideCommand != null))
            {
                // The lambda captures view, the native control, for its Clickable flag and its
                // bounds.
                _touchHandler = (object sender, Android.Views.View.TouchEventArgs args) =>
                {
                    // A clickable view (a button) still handles the touch itself, for its pressed
                    // state and click; any other view keeps the touch here, so that its up or
                    // cancel arrives.
                    args.Handled = !view.Clickable;

                    // Up is "inside" only when lifted over the view; Up elsewhere, Cancel or
                    // Outside count as "outside".
                    if (args.Event.Action == MotionEventActions.Down)
                    {
                        TouchDown();
                    }
                    else if (args.Event.Action == MotionEventActions.Up
                            && args.Event.GetX() >= 0 && args.Event.GetX() < view.Width
                            && args.Event.GetY() >= 0 && args.Event.GetY() < view.Height)
                    {
                        // Coordinates are relative to the view, so with a Width of 100 an Up at x
                        // = 99 is inside and an Up at x = 100 is outside.
                        TouchUpInside();
                    }
                    else if (args.Event.Action == MotionEventActions.Up
                            || args.Event.Action == MotionEventActions.Cancel
                            || args.Event.Action == MotionEventActions.Outside)
                    {
                        // Move events match none of these branches and run no command.
                        TouchUpOutside();
                    }
                };
                view.Touch += _touchHandler;
            }
        }

        /// <summary>
        /// Each command runs with its own parameter property. A command that is not set is skipped
        /// by the null-conditional call.
        /// </summary>
        private void TouchDown()
        {
            Controls.GetTouchDownCommand(Element)
                ?.Execute(Controls.GetTouchDownCommandParameter(Element));
        }

        private void TouchUpInside()
        {
            Controls.GetTouchUpInsideCommand(Element)
                ?.Execute(Controls.GetTouchUpInsideCommandParameter(Element));
        }

        private void TouchUpOutside()
        {
            Controls.GetTouchUpOutsideCommand(Element)
                ?.Execute(Controls.GetTouchUpOutsideCommandParameter(Element));
        }

        /// <summary>
        /// Both updates run on attach whether or not their properties are set. The text color
        /// update changes nothing unless all three colors are set.
        /// </summary>
        private void InitButtonStyle()
        {
            var button = Control as Button;
            if (button == null)
            {
                return;
            }

            UpdateButtonBackground(button);
            UpdateButtonTextColor(button);
        }

        /// <summary>
        /// Background and text color each rebuild their whole state list when any one of their
        /// three properties changes.
        /// </summary>
        private void UpdateButtonStyle(PropertyChangedEventArgs args)
        {
            var button = Control as Button;
            if (button == null)
            {
                return;
            }

            if (args.PropertyName == Controls.BackGroundImageNameProperty.PropertyName
                || args.PropertyName == Controls.HilightBackGroundImageNameProperty.PropertyName
                || args.PropertyName == Controls.DisableBackGroundImageNameProperty.PropertyName)
            {
                UpdateButtonBackground(button);
            }
            else if (args.PropertyName == Controls.ButtonTextColorProperty.PropertyName
                    || args.PropertyName == Controls.ButtonHilightedTextColorProperty.PropertyName
                    || args.PropertyName == Controls.ButtonDisableTextColorProperty.PropertyName)
            {
                UpdateButtonTextColor(button);
            }
        }

        /// <summary>
        /// StateListDrawable uses the first added state set that matches, so the add order sets
        /// priority: disabled, then pressed, then not pressed.
        /// </summary>
        private void UpdateButtonBackground(Button button)
        {
            // 背景画像定義
            var backgroundDrawable = new StateListDrawable();

            // 無効背景画像
            var disableBackGroundImage = Controls.GetDisableBackGroundImageName(Element);
            // A null name leaves that state out. With no names set, the button gets an empty state
            // list as its background.
            if (disableBackGroundImage != null)
            {
                var id = disableBackGroundImage.GetResouceId<Resource.Drawable>();
                var drawable = OSUtils.CreateInstance().GetDrawable(id);
                // A negative attribute id means the state must be off; here, not enabled.
                backgroundDrawable.AddState(new[] { -global::Android.Resource.Attribute.StateEnabled }, drawable);
            }

            // ハイライト背景画像
            var hilightBackGroundImage = Controls.GetHilightBackGroundImageName(Element);
            if (hilightBackGroundImage != null)
            {
                var id = hilightBackGroundImage.GetResouceId<Resource.Drawable>();
                var drawable = OSUtils.CreateInstance().GetDrawable(id);
                backgroundDrawable.AddState(new[] { global::Android.Resource.Attribute.StatePressed }, drawable);
            }

            // 背景画像
            var backGroundImage = Controls.GetBackGroundImageName(Element);
            if (backGroundImage != null)
            {
                var id = backGroundImage.GetResouceId<Resource.Drawable>();
                var drawable = OSUtils.CreateInstance().GetDrawable(id);
                // Not pressed matches every unpressed state, so it serves as the normal image once
                // the disabled state has been checked.
                backgroundDrawable.AddState(new[] { -global::Android.Resource.Attribute.StatePressed }, drawable);
            }

            button.SetBackground(backgroundDrawable);
        }

        private void UpdateButtonTextColor(Button button)
        {
            var states = new System.Collections.Generic.List<int[]>();
            var colors = new System.Collections.Generic.List<int>();

            var defaultTextColor = button.TextColors;

            var disableColor = Controls.GetButtonDisableTextColor(Element);
            var hilightColor = Controls.GetButtonHilightTextColor(Element);
            var normalColor = Controls.GetButtonTextColor(Element);

            // Transparent counts as not set. If any of the three colors is Transparent, the
            // button's existing text colors are left alone.
            if (disableColor != Xamarin.Forms.Color.Transparent
                && hilightColor != Xamarin.Forms.Color.Transparent
                && normalColor != Xamarin.Forms.Color.Transparent)
            {
                // button state = disable
                states.Add(new[] { -global::Android.Resource.Attribute.StateEnabled });
                colors.Add(disableColor.ToAndroid());

                // button state = hilight
                states.Add(new[] { global::Android.Resource.Attribute.StatePressed });
                colors.Add(hilightColor.ToAndroid());

                // button state = normal
                states.Add(new[] { -global::Android.Resource.Attribute.StatePressed });
                colors.Add(normalColor.ToAndroid());

                // ColorStateList also takes the first matching row, in the same order as the
                // button background: disabled, pressed, not pressed.
                var colorList = new Android.Content.Res.ColorStateList(states.ToArray(), colors.ToArray());

                button.SetTextColor(colorList);
            }
        }

        private void InitImageStyle()
        {
            var image = Control as ImageView;
            if (image == null)
            {
                return;
            }

            // Selected drives the highlight image through the state list built just before it.
            UpdateImageBackGround(image);
            UpdateHilighted(image);
        }

        private void UpdateImageStyle(PropertyChangedEventArgs args)
        {
            var image = Control as ImageView;
            if (image == null)
            {
                return;
            }

            // A change to a highlight image name rebuilds the background, but the Selected flag is
            // recomputed only when Hilighted changes.
            if (args.PropertyName == Controls.BackGroundImageNameProperty.PropertyName
                || args.PropertyName == Controls.HilightBackGroundImageNameProperty.PropertyName)
            {
                UpdateImageBackGround(image);
            }
            else if (args.PropertyName == Controls.HilightedProperty.PropertyName)
            {
                UpdateHilighted(image);
            }
        }

        /// <summary>
        /// The highlight image serves both pressed and selected, and both come before not pressed.
        /// So a selected image that is not pressed still shows the highlight.
        /// </summary>
        private void UpdateImageBackGround(ImageView imageView)
        {
            // 背景画像定義
            var backgroundDrawable = new StateListDrawable();

            // ハイライト背景画像
            var hilightBackGroundImage = Controls.GetHilightBackGroundImageName(Element);
            if (hilightBackGroundImage != null)
            {
                var id = hilightBackGroundImage.GetResouceId<Resource.Drawable>();
                var drawable = OSUtils.CreateInstance().GetDrawable(id);
                backgroundDrawable.AddState(new[] { global::Android.Resource.Attribute.StatePressed }, drawable);
                backgroundDrawable.AddState(new[] { global::Android.Resource.Attribute.StateSelected }, drawable);
            }

            // 背景画像
            var backGroundImage = Controls.GetBackGroundImageName(Element);
            if (backGroundImage != null)
            {
                var id = backGroundImage.GetResouceId<Resource.Drawable>();
                var drawable = OSUtils.CreateInstance().GetDrawable(id);
                backgroundDrawable.AddState(new[] { -global::Android.Resource.Attribute.StatePressed }, drawable);
            }

            imageView.SetBackground(backgroundDrawable);
        }

        /// <summary>
        /// Selected turns on only when Hilighted is true and a highlight image name is set.
        /// Otherwise it is cleared, and the image shows its normal background.
        /// </summary>
        private void UpdateHilighted(ImageView imageView)
        {
            var hilighted = Controls.GetHilighted(Element);
            var hilightBackGroundImage = Controls.GetHilightBackGroundImageName(Element);
            var backGroundImage = Controls.GetBackGroundImageName(Element);

            if (hilighted && hilightBackGroundImage != null)
            {
                imageView.Selected = true;
            }
            else
            {
                imageView.Selected = false;
            }
        }

        private void InitLabelStyle()
        {
            var textView = Control as TextView;
            if (textView == null)
            {
                return;
            }
            UpdateLabelMaxLines(textView);
        }

        private void UpdateLabelStyle(PropertyChangedEventArgs args)
        {
            var textView = Control as TextView;
            if (textView == null)
            {
                return;
            }

            if (args.PropertyName == Controls.LabelMaxLinesProperty.PropertyName)
            {
                UpdateLabelMaxLines(textView);
            }
        }

        /// <summary>
        /// Lines past the limit are cut, and the last shown line ends with an ellipsis.
        /// </summary>
        private void UpdateLabelMaxLines(TextView label)
        {
            var lines = Controls.GetLabelMaxLines(Element);
            label.Ellipsize = global::Android.Text.TextUtils.TruncateAt.End;
            label.SetMaxLines(lines);
        }
    }
}
