/*
 * Drives a three-page introduction shown as a carousel. Position holds the current page; NextPage
 * and PrevPage shift it by one, and the setter drops values outside Items, so paging stops at both
 * ends while IsLastPage tracks whether the last page is shown. Initialize can switch the back key
 * off through the EnableBackKey entry, which OnBackButtonPressed then reports; Close pops the page
 * without animation. On Android an orientation change rebuilds Items.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using ElvaFen.Forms.Common.Binding;
using ElvaFen.Forms.Common.NavigationService;
using CarouselView.FormsPlugin.Abstractions;
using ElvaFen.Forms.ViewModels.Pages.Base;
using ElvaFen.Forms.Resources.Localize;

namespace ElvaFen.Forms.ViewModels.Pages
{
    public class AppDescriptionViewModel : BaseViewModel
    {
        /// <summary>
        /// Key looked up in the Initialize dictionary; its bool value sets _enableBackKey.
        /// </summary>
        public const string EnableBackKey = "EnableBackKey";

        #region Variables

        private List<DescriptionlItem> _items;
        /// <summary>
        /// Defaults to true, so a page pushed without parameters keeps the back key working.
        /// </summary>
        private bool _enableBackKey = true;

		#endregion Variables

		#region Properties

		public List<DescriptionlItem> Items
		{
            get { return _items; }
            set {  SetProperty(ref _items, value, nameof(Items)); }
		}

		private int _position;

		public int Position
		{
			get { return _position; }
			set
			{
                // Pages outside the range are ignored, so NextPage on the last page and PrevPage
                // on the first do nothing.
                if(0<=value && value< Items.Count)
                {
                    // IsLastPage is updated before Position is stored, so when the Position change
                    // is raised the last-page flag already matches it.
                    IsLastPage = value >= Items.GetCount() - 1 ? true : false;

                    SetProperty(ref _position, value, nameof(Position));
                }
				  
			}
		}

		private bool _isLastPage;

		public bool IsLastPage
		{
			get { return _isLastPage; }
			set { SetProperty(ref _isLastPage, value, nameof(IsLastPage)); }
		}

		private DelegateCommand _close;

        public DelegateCommand Close
		{
			get
			{
				if (_close == null) { _close = new DelegateCommand(CloseCommand); }
				return _close;
			}
		}

		private DelegateCommand _nextPage;

		public DelegateCommand NextPage
		{
			get
			{
				if (_nextPage == null) { _nextPage = new DelegateCommand(NextPageCommand); }
				return _nextPage;
			}
		}

		private DelegateCommand _prevPage;

		public DelegateCommand PrevPage
		{
			get
			{
				if (_prevPage == null) { _prevPage = new DelegateCommand(PrevPageCommand); }
				return _prevPage;
			}
		}

		#endregion Properties

		#region Constructors

		public AppDescriptionViewModel()
        {
            SettingItemSource();
        }

		#endregion Constructors

		#region Event Handlers

        public override void Initialize(object param)
        {
            base.Initialize(param);

            if (param != null)
            {
                var param_list = param as Dictionary<string, object>;

                // A null param keeps the default true; a value that is not a bool turns the back
                // key off, because the as-cast yields null and the fallback is false.
                this._enableBackKey = param_list[EnableBackKey] as bool? ?? false;
            }
        }

        /// <summary>
        /// Null is returned while the back key is enabled and true while it is disabled; no case
        /// returns false.
        /// </summary>
        public override bool? OnBackButtonPressed()
        {
            //機能無効にする
            if (this._enableBackKey == true)
            {
                return null;
            }
            return true; //Never Pop
        }

        public override void OnOrientationChange(DeviceOrientation newOrientation)
        {
            base.OnOrientationChange(newOrientation);

            //Android画像切り替え
            if(Device.RuntimePlatform == Device.Android)
            {
                // Builds new item instances in a new list and raises Items, so bindings receive a
                // fresh list; Position is left as it was.
                SettingItemSource();
            }
        }


        void CloseCommand()
		{
            NavigationService.Instance.PopAsync(false);
		}

		/// <summary>
		/// Goes through the Position setter, so on the last page the step is dropped.
		/// </summary>
		void NextPageCommand()
		{
			// 次ページに遷移
			Position += 1;
		}

		void PrevPageCommand()
		{
			// 前ページに遷移
			Position -= 1;
		}

        void SettingItemSource()
        {
            // Every item has an empty Title and IsLastPage false; only Description and ImageName
            // differ between the three pages.
            Items = new List<DescriptionlItem>
    	    {
                new DescriptionlItem{Title = "", Description = LocalizeStrings.gl_Introduction_Desctipton_1, ImageName = "img_introduction_001.png", IsLastPage = false},
    		    new DescriptionlItem{Title = "", Description = LocalizeStrings.gl_Introduction_Desctipton_2, ImageName = "img_introduction_002.png", IsLastPage = false},
    		    new DescriptionlItem{Title = "", Description = LocalizeStrings.gl_Introduction_Desctipton_3, ImageName = "img_introduction_003.png", IsLastPage = false},
   	        };
        }

		#endregion Event Handlers
    }

    #region Items

    /// <summary>
    /// Bindable data for one introduction page; each setter raises change notification through
    /// SetProperty.
    /// </summary>
    public class DescriptionlItem : BindableBase
    {
        #region Variables

        private string _title;
        private string _description;
        private string _imageName;
        private bool _isLastPage;

		#endregion Variables

		#region Properties

		public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value, nameof(Title)); }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value, nameof(Description)); }
        }

        public string ImageName
        {
            get { return _imageName; }
            set { SetProperty(ref _imageName, value, nameof(ImageName)); }
        }

        public bool IsLastPage
        {
            get { return _isLastPage; }
            set { SetProperty(ref _isLastPage, value, nameof(IsLastPage)); }

        }

        #endregion Properties
    }

    #endregion Items

}
