using System;
using Xamarin.Forms;
using ElvaFen.Forms.Common.Binding;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Resources.Localize;
using ElvaFen.Forms.ViewModels.Pages.Base;
using CarouselView.FormsPlugin.Abstractions;
using ElvaFen.Forms.Models;
using ElvaFen.Forms.Common;
using ElvaFen.Forms.Models.NavigationItem;
using FFImageLoading;
using FFImageLoading.Args;
using ElvaFen.Models.Layout;

namespace ElvaFen.Forms.ViewModels.Pages
{
    /// <summary>
    /// Preview item whose shadow size follows the loaded image, so the shadow is drawn only around
    /// the visible picture.
    /// </summary>
    public class LayoutPreviewItem : BindableBase
    {
		public ImageSource PreviewSource { get; set; }
        private double _shadowWidth;
        public double ShadowWidth { get => _shadowWidth; set => SetProperty(ref _shadowWidth, value); }
        private double _shadowHeight;
        public double ShadowHeight { get => _shadowHeight; set => SetProperty(ref _shadowHeight, value); }
        DelegateCommand<SuccessEventArgs> _loadSuccess;
        public DelegateCommand<SuccessEventArgs> LoadSuccess
        {
            get
            {
                // A new command is built on every get, so bindings that read the property twice
                // receive different instances.
                _loadSuccess = new DelegateCommand<SuccessEventArgs>((result) => LoadSuccessCommand(result));
                return _loadSuccess;
            }
        }
        private void LoadSuccessCommand(SuccessEventArgs result)
        {
            // On iOS the shadow size is never recalculated here and keeps whatever value it
            // already has.
            if (Device.RuntimePlatform == "iOS") return;
            // A zero or negative image size clears the shadow instead of dividing by zero in the
            // aspect ratio below.
            if (result.ImageInformation.CurrentHeight <= 0 || result.ImageInformation.CurrentWidth <= 0)
            {
                ShadowWidth = 0;
                ShadowHeight = 0;
                return;
            }
            double height = result.ImageInformation.CurrentHeight;
            double width = result.ImageInformation.CurrentWidth;
            //保存部分を拡張するピクセル数
            int expand = 25;
            var contentAreaHeight = LayoutPreviewViewModel.PreviewImageHeight;
            var contentAreaWidth = LayoutPreviewViewModel.PreviewImageWidth;
            //元のアスペクト比を求める
            double aspectRate = height / width;
            int pixelFix = 1;
            // The comparison truncates both sides, so a width of 300.7 against an area of 300
            // still counts as filling the width.
            if ((int)contentAreaWidth == (int)width)
            {
                double ratio = height / width;
                // Height and width are both positive past the guard above, so the else branches
                // are never taken.
                if (0 < aspectRate)
                {
                    // Width fills the area, so only the height is adjusted. Example: height 400,
                    // width 300, ratio 1.333, Floor(25*1.333)=33, giving 400+(25-33)-1=391.
                    var restHeight = System.Math.Floor(expand * ratio);
                    height = height + (expand - restHeight) - pixelFix;
                }
                else
                {
                    var restHeight = System.Math.Ceiling(expand * ratio);
                    height = height - (expand - restHeight) - pixelFix;
                }
            }
            else
            {
                double ratio = width / height;
                if (0 < aspectRate)
                {
                    // Height fills the area, so only the width is adjusted. Example: height 300,
                    // width 400, ratio 1.333, Ceiling(25*1.333)=34, giving 400-(34-25)-1=390.
                    var restWidth = System.Math.Ceiling(expand * ratio);
                    width = width - (restWidth - expand) - pixelFix;
                }
                else
                {
                    var restWidth = System.Math.Floor(expand * ratio);
                    width = width + (expand - restWidth) - pixelFix;
                }
            }
            ShadowHeight = height;
            ShadowWidth = width;
        }
    }

    public class PrintSettingItem : BindableBase
    {
        private string _settingName;
        private string _settingTitle;
        private string _imageName;
        private string _highlightImageName;
        private string _selectedImageName;
        private bool _isSelect;
        private string _automationId;

        public string SettingName { get => _settingName; set => SetProperty(ref _settingName, value); }
        public string SettingTitle { get => _settingTitle; set => SetProperty(ref _settingTitle, value); }
        public string ImageName { get => _imageName; set => SetProperty(ref _imageName, value); }
        public string HighlightImageName { get => _highlightImageName; set => SetProperty(ref _highlightImageName, value); }
        public string SelectedImageName { get => _selectedImageName; set => SetProperty(ref _selectedImageName, value); }
        public bool IsSelect { get => _isSelect; set => SetProperty(ref _isSelect, value); }
        public string AutomationId { get => _automationId; set => SetProperty(ref _automationId, value); }
    }
}
