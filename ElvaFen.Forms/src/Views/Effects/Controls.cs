/*
 * Declares attached bindable properties that put touch commands, image names, highlight and
 * disabled states, text colors, content insets and a line limit onto Forms elements. Each property
 * with a change handler goes through a handler that filters by element type, calls
 * AddControlEffect, then writes the new value back. The command-parameter properties have no
 * handler and only store a value next to their command. Nothing in this class reads the values
 * again; they stay on the element for the platform side of the routed effect.
 */
using Xamarin.Forms;
using System.Linq;
using System.Windows.Input;

using ElvaFen.Forms;

namespace ElvaFen.Forms.Views.Effects
{
	/// <summary>
	/// Attached properties for Forms elements. Every property with a change handler adds a
	/// ControlEffect to the element when its value changes and it has none yet. Handlers run only on a change from the
	/// current value, so an element left at its defaults gets no effect at all.
	/// </summary>
	public static class Controls
	{
    /// <summary>
    /// The effect group of the platform effects this app exports ("SPL.Control", "SPL.Automation").
    /// </summary>
    public const string ResolutionGroupName = "SPL";

    // 新イベントピン
    public static readonly BindableProperty TouchDownCommandProperty = BindableProperty.CreateAttached(
      "TouchDownCommand", typeof(ICommand), typeof(Controls), null,
      propertyChanged: OnChangedTouchDown);

    /// <summary>
    /// Returns null when no command was set.
    /// </summary>
    public static ICommand GetTouchDownCommand(BindableObject view)
    {
      return (ICommand)view.GetValue(TouchDownCommandProperty);
    }

    /// <summary>
    /// The three touch handlers check only for null, not for a type, so a layout or any other
    /// element gets a ControlEffect once a command is set on it.
    /// </summary>
    public static void SetTouchDownCommand(BindableObject view, ICommand value)
    {
      view.SetValue(TouchDownCommandProperty, value);
    }

    /// <summary>
    /// This property has no change handler, so setting only a parameter adds no effect. The value
    /// is simply stored next to its command.
    /// </summary>
    public static readonly BindableProperty TouchDownCommandParameterProperty = BindableProperty.CreateAttached(
      "TouchDownCommandParameter", typeof(object), typeof(Controls), null);

    public static object GetTouchDownCommandParameter(BindableObject view)
    {
      return view.GetValue(TouchDownCommandParameterProperty);
    }

    public static void SetTouchDownCommandParameter(BindableObject view,
                                      object value)
    {
      view.SetValue(TouchDownCommandParameterProperty, value);
    }
    // 新イベントピン

    // 新イベントピン
    public static readonly BindableProperty TouchUpInsideCommandProperty = BindableProperty.CreateAttached(
      "TouchUpInsideCommand", typeof(ICommand), typeof(Controls), null,
      propertyChanged: OnChangedTouchUpInside);

    public static ICommand GetTouchUpInsideCommand(BindableObject view)
    {
      return (ICommand)view.GetValue(TouchUpInsideCommandProperty);
    }

    public static void SetTouchUpInsideCommand(BindableObject view, ICommand value)
    {
      view.SetValue(TouchUpInsideCommandProperty, value);
    }

    /// <summary>
    /// Like the touch-down parameter, this only stores a value and adds no effect.
    /// </summary>
    public static readonly BindableProperty TouchUpInsideCommandParameterProperty = BindableProperty.CreateAttached(
      "TouchUpInsideCommandParameter", typeof(object), typeof(Controls), null);

    public static object GetTouchUpInsideCommandParameter(BindableObject view)
    {
      return view.GetValue(TouchUpInsideCommandParameterProperty);
    }

    public static void SetTouchUpInsideCommandParameter(BindableObject view,
                                      object value)
    {
      view.SetValue(TouchUpInsideCommandParameterProperty, value);
    }
    // 新イベントピン
    // 新イベントピン
    public static readonly BindableProperty TouchUpOutsideCommandProperty = BindableProperty.CreateAttached(
      "TouchUpOutsideCommand", typeof(ICommand), typeof(Controls), null,
      propertyChanged: OnChangedTouchUpOutside);

    public static ICommand GetTouchUpOutsideCommand(BindableObject view)
    {
      return (ICommand)view.GetValue(TouchUpOutsideCommandProperty);
    }

    public static void SetTouchUpOutsideCommand(BindableObject view, ICommand value)
    {
      view.SetValue(TouchUpOutsideCommandProperty, value);
    }

    /// <summary>
    /// Only stores a value; setting it never adds an effect.
    /// </summary>
    public static readonly BindableProperty TouchUpOutsideCommandParameterProperty = BindableProperty.CreateAttached(
      "TouchUpOutsideCommandParameter", typeof(object), typeof(Controls), null);

    public static object GetTouchUpOutsideCommandParameter(BindableObject view)
    {
      return view.GetValue(TouchUpOutsideCommandParameterProperty);
    }

    public static void SetTouchUpOutsideCommandParameter(BindableObject view,
                                      object value)
    {
      view.SetValue(TouchUpOutsideCommandParameterProperty, value);
    }
    // 新イベントピン

    // カスタム「BackGroundImageName」ピン
    public static readonly BindableProperty BackGroundImageNameProperty = BindableProperty.CreateAttached(
          "BackGroundImageName", typeof(string), typeof(Controls), null,
          propertyChanged: OnChangedBackGroundImageName);

    /// <summary>
    /// On a Button or an Image this adds the effect. On any other element the value is still
    /// stored, but the handler returns before adding one.
    /// </summary>
    public static void SetBackGroundImageName(BindableObject view, string imageName)
    {
      view.SetValue(BackGroundImageNameProperty, imageName);
    }
    public static string GetBackGroundImageName(BindableObject view)
    {
      return (string)view.GetValue(BackGroundImageNameProperty);
    }
    // カスタム「BackGroundImageName」ピン

    // カスタム「ShowImageShadow」ピン
    public static readonly BindableProperty ShowImageShadowProperty = BindableProperty.CreateAttached(
          "ShowImageShadow", typeof(bool), typeof(Controls), false,
          BindingMode.TwoWay,
          propertyChanged: OnChangedShowImageShadow);

    /// <summary>
    /// Bindings to this property default to two-way, so a change made on the element flows back to
    /// a bound source. Any View passes the handler's filter.
    /// </summary>
    public static void SetShowImageShadow(BindableObject view, bool showImageShadow)
    {
      view.SetValue(ShowImageShadowProperty, showImageShadow);
    }
    public static bool GetShowImageShadow(BindableObject view)
    {
      return (bool)view.GetValue(ShowImageShadowProperty);
    }
    // カスタム「ShowImageShadow」ピン

    // Image および Button 用の「HilightBackGroundImageName」カスタム ピン
    public static readonly BindableProperty HilightBackGroundImageNameProperty = BindableProperty.CreateAttached(
          "HilightBackGroundImageName", typeof(string), typeof(Controls), null,
          propertyChanged: OnChangedHilightBackGroundImageName);

    /// <summary>
    /// As with BackGroundImageName, only a Button or an Image gets the effect.
    /// </summary>
    public static void SetHilightBackGroundImageName(BindableObject view, string imageName)
    {
      view.SetValue(HilightBackGroundImageNameProperty, imageName);
    }
    public static string GetHilightBackGroundImageName(BindableObject view)
    {
      return (string)view.GetValue(HilightBackGroundImageNameProperty);
    }
    // Image および Button 用の「HilightBackGroundImageName」カスタム ピン

    // Image および Button 用の「Hilighted」カスタム ピン
    public static readonly BindableProperty HilightedProperty = BindableProperty.CreateAttached(
          "Hilighted", typeof(bool), typeof(Controls), false,
          BindingMode.TwoWay,
          propertyChanged: OnChangedHilighted);
    /// <summary>
    /// Two-way by default like ShowImageShadow. Because false is the default, the first set to true
    /// on a Button or Image adds the effect, while a first set to false changes nothing and adds
    /// none.
    /// </summary>
    public static void SetHilighted(BindableObject view, bool hilighted)
    {
      view.SetValue(HilightedProperty, hilighted);
    }
    public static bool GetHilighted(BindableObject view)
    {
      return (bool)view.GetValue(HilightedProperty);
    }
    // Image および Button 用の「Hilighted」カスタム ピン

    // Button 用の「DisableBackGroundImageName」カスタム ピン
    public static readonly BindableProperty DisableBackGroundImageNameProperty = BindableProperty.CreateAttached(
          "DisableBackGroundImageName", typeof(string), typeof(Controls), null,
          propertyChanged: OnChangedDisableBackGroundImageName);

    /// <summary>
    /// Only a Button gets the effect. On an Image the value is stored but no effect is added,
    /// unlike the two image-name properties above.
    /// </summary>
    public static void SetDisableBackGroundImageName(BindableObject view, string imageName)
    {
      view.SetValue(DisableBackGroundImageNameProperty, imageName);
    }
    public static string GetDisableBackGroundImageName(BindableObject view)
    {
      return (string)view.GetValue(DisableBackGroundImageNameProperty);
    }
    // Button 用の「DisableBackGroundImageName」カスタム ピン

    public static readonly BindableProperty ButtonTextColorProperty = BindableProperty.CreateAttached(
      "ButtonTextColor", typeof(Color), typeof(Controls), Color.Transparent,
      propertyChanged: OnChangedTextColor);

    /// <summary>
    /// Transparent is the default for all three color properties, so setting Transparent on a new
    /// Button raises no change and adds no effect.
    /// </summary>
    public static void SetButtonTextColor(BindableObject view, Color textColor)
    {
      view.SetValue(ButtonTextColorProperty, textColor);
    }

    public static Color GetButtonTextColor(BindableObject view)
    {
      return (Color)view.GetValue(ButtonTextColorProperty);
    }

    /// <summary>
    /// Read and written through GetButtonHilightTextColor and SetButtonHilightTextColor. As with
    /// the other color properties, only a Button gets the effect.
    /// </summary>
    public static readonly BindableProperty ButtonHilightedTextColorProperty = BindableProperty.CreateAttached(
      "ButtonHilightedTextColor", typeof(Color), typeof(Controls), Color.Transparent,
      propertyChanged: OnChangedHilightedTextColor);

    public static void SetButtonHilightTextColor(BindableObject view, Color hilightTextColor)
    {
      view.SetValue(ButtonHilightedTextColorProperty, hilightTextColor);
    }

    public static Color GetButtonHilightTextColor(BindableObject view)
    {
      return (Color)view.GetValue(ButtonHilightedTextColorProperty);
    }

    /// <summary>
    /// Written through SetButonDisableTextColor; only a Button gets the effect.
    /// </summary>
    public static readonly BindableProperty ButtonDisableTextColorProperty = BindableProperty.CreateAttached(
      "ButtonDisableTextColor", typeof(Color), typeof(Controls), Color.Transparent,
      propertyChanged: OnChangedDisableTextColor);

    public static void SetButonDisableTextColor(BindableObject view, Color disableTextColor)
    {
      view.SetValue(ButtonDisableTextColorProperty, disableTextColor);
    }

    public static Color GetButtonDisableTextColor(BindableObject view)
    {
      return (Color)view.GetValue(ButtonDisableTextColorProperty);
    }

    /// <summary>
    /// The default is Thickness(0), so zero insets on every side add nothing. Any nonzero side set
    /// on a Button raises the change and adds the effect.
    /// </summary>
    public static readonly BindableProperty ButtonContentEdgeInsetsProperty = BindableProperty.CreateAttached(
       "ButtonContentEdgeInsets", typeof(Thickness), typeof(Controls), new Thickness(0),
       propertyChanged: OnChangedButtonContentEdgeInsets);

    public static void SetButtonContentEdgeInsets(BindableObject view, Thickness insets)
    {
      view.SetValue(ButtonContentEdgeInsetsProperty, insets);
    }

    public static Thickness GetButtonContentEdgeInsets(BindableObject view)
    {
      return (Thickness)view.GetValue(ButtonContentEdgeInsetsProperty);
    }
    // Label View用の「LabelMaxLines」カスタム ピン
    public static readonly BindableProperty LabelMaxLinesProperty = BindableProperty.CreateAttached(
          "LabelMaxLines", typeof(int), typeof(Controls), 1,
          propertyChanged: OnChangedLabelMaxLines);

    /// <summary>
    /// The default is 1, so only a Label set to another count, such as 0 or 3, gets the effect. The
    /// count is not range-checked here.
    /// </summary>
    public static void SetLabelMaxLines(BindableObject view, int labelMaxLines)
    {
      view.SetValue(LabelMaxLinesProperty, labelMaxLines);
    }
    public static int GetLabelMaxLines(BindableObject view)
    {
      return (int)view.GetValue(LabelMaxLinesProperty);
    }
    // Label View用の「LabelMaxLines」カスタム ピン

    /// <summary>
    /// An element gets one ControlEffect, however many of these properties change; the
    /// platform effect follows every property itself.
    /// </summary>
    private static void AddControlEffect(Element view)
    {
      // The is test matches by type, so a ControlEffect added by other code also counts and no
      // second one is added.
      if (!view.Effects.Any(e => e is ControlEffect))
        view.Effects.Add(new ControlEffect());
    }

    // 新イベントピン
    private static void OnChangedTouchDown(BindableObject bindableView,
                                object oldValue, object newValue)
    {
      // Every handler below follows the same steps: cast, return on null or an unsupported type,
      // add the effect, then write the new value back.
      var view = bindableView as Element;
      if (bindableView == null)
        return;

      // Runs on every change, but an element gets one ControlEffect only; no handler here
      // removes one.
      AddControlEffect(view);
      // The property already holds newValue when the callback runs, so this set changes nothing
      // and raises no second callback.
      SetTouchDownCommand(view, (ICommand)newValue);
    }
    private static void OnChangedTouchUpOutside(BindableObject bindableView,
                                          object oldValue, object newValue)
    {
      var view = bindableView as Element;
      if (bindableView == null)
        return;

      AddControlEffect(view);
      // No type filter here either, so any element takes the touch-up-outside command.
      SetTouchUpOutsideCommand(view, (ICommand)newValue);
    }
    private static void OnChangedTouchUpInside(BindableObject bindableView,
                                  object oldValue, object newValue)
    {
      var view = bindableView as Element;
      if (bindableView == null)
        return;


      AddControlEffect(view);
      // Writes back the value the property already holds, as the other handlers do.
      SetTouchUpInsideCommand(view, (ICommand)newValue);
    }
    // 新イベントピン
    private static void OnChangedBackGroundImageName(BindableObject bindableView,
                                object oldValue, object newValue)
    {
      var view = bindableView as Element;
      // An Image passes this filter, which is how BalloonView's frame image gets its effect when
      // its background image name is set.
      if (bindableView == null || !(bindableView is Button || bindableView is Image))
        return;

      AddControlEffect(view);
      SetBackGroundImageName(view, (string)newValue);
    }
    private static void OnChangedHilightBackGroundImageName(BindableObject bindableView,
                                      object oldValue, object newValue)
    {
      var view = bindableView as Element;
      if (bindableView == null || !(bindableView is Button || bindableView is Image))
        return;

      AddControlEffect(view);
      // Writes back the unchanged name, so no further callback fires.
      SetHilightBackGroundImageName(view, (string)newValue);
    }
    private static void OnChangedHilighted(BindableObject bindableView,
                                object oldValue, object newValue)
    {
      var view = bindableView as Element;
      if (bindableView == null || !(bindableView is Button || bindableView is Image))
        return;

      AddControlEffect(view);
      // Unboxes newValue as bool, which the property's declared type ensures.
      SetHilighted(view, (bool)newValue);
    }
    private static void OnChangedDisableBackGroundImageName(BindableObject bindableView,
                                     object oldValue, object newValue)
    {
      var view = bindableView as Element;
      // Only a Button passes; an Image is turned away here, although both image-name handlers
      // above accept it.
      if (bindableView == null || !(bindableView is Button))
        return;

      AddControlEffect(view);
      SetDisableBackGroundImageName(view, (string)newValue);
    }
    private static void OnChangedShowImageShadow(BindableObject bindableView,
                                object oldValue, object newValue)
    {
      var view = bindableView as Element;
      // View includes Button, Image, Label and layouts, so this is the widest of the type filters.
      if (bindableView == null || !(bindableView is View))
        return;

      AddControlEffect(view);
      SetShowImageShadow(view, (bool)newValue);
    }

    private static void OnChangedTextColor(BindableObject bindableView,
                                object oldValue, object newValue)
    {
      var view = bindableView as Element;
      if (bindableView == null || !(bindableView is Button))
        return;

      AddControlEffect(view);
      // The value is written back only after the effect exists on the Button.
      SetButtonTextColor(view, (Color)newValue);
    }

    private static void OnChangedButtonContentEdgeInsets(BindableObject bindableView,
                                            object oldValue, object newValue)
    {
      var view = bindableView as Element;
      if (bindableView == null || !(bindableView is Button))
        return;

      AddControlEffect(view);
      // Unboxes newValue as the Thickness the property is declared with.
      SetButtonContentEdgeInsets(view, (Thickness)newValue);
    }

    private static void OnChangedHilightedTextColor(BindableObject bindableView,
                                object oldValue, object newValue)
    {
      var view = bindableView as Element;
      if (bindableView == null || !(bindableView is Button))
        return;

      AddControlEffect(view);
      // Goes through SetButtonHilightTextColor, the setter for ButtonHilightedTextColorProperty.
      SetButtonHilightTextColor(view, (Color)newValue);
    }

    private static void OnChangedDisableTextColor(BindableObject bindableView,
                                object oldValue, object newValue)
    {
      var view = bindableView as Element;
      if (bindableView == null || !(bindableView is Button))
        return;

      AddControlEffect(view);
      // Goes through SetButonDisableTextColor, the setter for ButtonDisableTextColorProperty.
      SetButonDisableTextColor(view, (Color)newValue);
    }
    private static void OnChangedLabelMaxLines(BindableObject bindableView,
                                object oldValue, object newValue)
    {
      var view = bindableView as Element;
      // Only a Label passes. A Button with LabelMaxLines set keeps the value but gets no effect
      // from it.
      if (bindableView == null || !(bindableView is Label))
        return;

      AddControlEffect(view);
      SetLabelMaxLines(view, (int)newValue);
    }
  }

  /// <summary>
  /// Its full ID joins ResolutionGroupName with "Control". The element gets whatever platform
  /// effect is registered under that ID, and AddControlEffect adds at most one of these per
  /// element.
  /// </summary>
  class ControlEffect : RoutingEffect
  {
    public ControlEffect() : base("SPL.Control")
    {
    }
  }
}
