/*
 * Bindable model for one layout category choice. The constructor creates a PrintSettings for the
 * category and derives every display value from its Category: a localized title and description,
 * four image names, paper icons and an automation id. Each value comes from a switch that yields
 * an empty string for an unlisted category. Three lazily created commands follow a touch gesture:
 * touch down highlights when touch is enabled, touch up outside clears the highlight, and touch up
 * inside clears it and passes the item to the Selected callback. Property setters go through
 * SetProperty, so bound views are notified of the values set in the constructor.
 */
using System;
using System.Collections.Generic;
using ElvaFen.Forms.Common.Binding;
using ElvaFen.Models.PrintCapabilities;
using ElvaFen.Models.PrintSettings;

namespace ElvaFen.Forms.Models.Layout
{
    /// <summary>
    /// Layout category item.
    /// </summary>
    public class LayoutCategoryItem : BindableBase
    {
        /// <summary>
        /// Built once in the constructor and never replaced. Every Get helper reads its Category,
        /// so it has to exist before any of them run.
        /// </summary>
        private PrintSettings _settings;
        private string _title;
        private string _description;
        /// <summary>
        /// The layout and background image names are resource names without file extensions, unlike
        /// the .png paper icon names.
        /// </summary>
        private string _layoutImageName;
        private string _layoutHilightImageName;
        private string _layoutBackgroundImageName;
        private string _layoutBackgroundHilightImageName;
        /// <summary>
        /// One icon name per supported paper type, followed by two empty entries; see
        /// GetPaperImageNames.
        /// </summary>
        private IEnumerable<string> _paperImageNames;
        private string _automationId;
        /// <summary>
        /// Changed only by the touch commands in this class; it is true between a touch down and
        /// the following touch up.
        /// </summary>
        private bool _highlighted;
        /// <summary>
        /// Callback run with this item when a touch ends inside it.
        /// </summary>
        private Action<LayoutCategoryItem> _selected;
        /// <summary>
        /// Each command is created on first access of its property and then reused, so bindings
        /// always receive the same instance.
        /// </summary>
        private DelegateCommand _touchDown;
        private DelegateCommand _touchUpOutside;
        private DelegateCommand _touchUpInside;

        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <value>The settings.</value>
        public PrintSettings Settings
        {
            // Read-only: the settings are fixed for the item's lifetime.
            get { return _settings; }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            set { SetProperty(ref _title, value); }
            get { return _title; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            set { SetProperty(ref _description, value); }
            get { return _description; }
        }

        /// <summary>
        /// Gets or sets the name of the layout image.
        /// </summary>
        /// <value>The name of the layout image.</value>
        public string LayoutImageName
        {
            set { SetProperty(ref _layoutImageName, value); }
            get { return _layoutImageName; }
        }

        /// <summary>
        /// Gets or sets the name of the layout hilight image.
        /// </summary>
        /// <value>The name of the layout hilight image.</value>
        public string LayoutHilightImageName
        {
            set { SetProperty(ref _layoutHilightImageName, value); }
            get { return _layoutHilightImageName; }
        }

        /// <summary>
        /// Gets or sets the name of the layout background image.
        /// </summary>
        /// <value>The name of the layout background image.</value>
        public string LayoutBackgroundImageName
        {
            set { SetProperty(ref _layoutBackgroundImageName, value); }
            get { return _layoutBackgroundImageName; }
        }

        /// <summary>
        /// Gets or sets the name of the layout background hilight image.
        /// </summary>
        /// <value>The name of the layout background hilight image.</value>
        public string LayoutBackgroundHilightImageName
        {
            set { SetProperty(ref _layoutBackgroundHilightImageName, value); }
            get { return _layoutBackgroundHilightImageName; }
        }

        /// <summary>
        /// Gets or sets the name of the paper image.
        /// </summary>
        /// <value>The name of the paper image.</value>
        public IEnumerable<string> PaperImageNames
        {
            set { SetProperty(ref _paperImageNames, value); }
            get { return _paperImageNames; }
        }

        /// <summary>
        /// Gets or sets the automation id.
        /// </summary>
        /// <value>The automation id.</value>
        public string AutomationId
        {
            set { SetProperty(ref _automationId, value); }
            get { return _automationId; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:ElvaFen.Forms.Models.Layout.LayoutCategoryItem"/> is highlighted.
        /// </summary>
        /// <value><c>true</c> if highlighted; otherwise, <c>false</c>.</value>
        public bool Highlighted
        {
            set { SetProperty(ref _highlighted, value); }
            get { return _highlighted; }
        }

        /// <summary>
        /// Starts true, so a new item highlights on touch down until it is disabled.
        /// </summary>
        private bool _touchEnabled = true;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:ElvaFen.Forms.Models.Layout.LayoutCategoryItem"/> touch enabled.
        /// </summary>
        /// <value><c>true</c> if touch enabled; otherwise, <c>false</c>.</value>
        public bool TouchEnabled
        {
            // Only TouchDownCommand checks this flag. Touch up inside still clears the highlight
            // and calls Selected while disabled.
            set { SetProperty(ref _touchEnabled, value); }
            get { return _touchEnabled; }
        }

        /// <summary>
        /// Gets or sets the selected.
        /// </summary>
        /// <value>The selected.</value>
        public Action<LayoutCategoryItem> Selected
        {
            // Invoked without a null check in TouchUpInsideCommand, so it must be set before a
            // touch can end inside the item.
            set { SetProperty(ref _selected, value); }
            get { return _selected; }
        }

        #region Command

        /// <summary>
        /// Gets the touch down command.
        /// </summary>
        /// <value>The touch down command.</value>
        public DelegateCommand TouchDown => _touchDown ?? (_touchDown = new DelegateCommand(TouchDownCommand));

        /// <summary>
        /// Gets the touch up out side command.
        /// </summary>
        /// <value>The touch up out side command.</value>
        public DelegateCommand TouchUpOutside => _touchUpOutside ?? (_touchUpOutside = new DelegateCommand(TouchUpOutSideCommand));

        /// <summary>
        /// Gets the touch up inside command.
        /// </summary>
        /// <value>The touch up inside command.</value>
        public DelegateCommand TouchUpInside => _touchUpInside ?? (_touchUpInside = new DelegateCommand(TouchUpInsideCommand));

        #endregion // Command

        /// <summary>
        /// Order matters: _settings is assigned first because each Get helper switches on its
        /// Category, and Selected is stored last. A null selected is accepted here without a check.
        /// </summary>
        public LayoutCategoryItem (LayoutCategory category, Action<LayoutCategoryItem> selected)
        {
            // setting
            _settings = new PrintSettings(category);

            // title
            Title = GetTitle();

            // description
            Description = GetDescription();

            // image
            LayoutImageName = GetLayoutImageName();

            // highlight image
            LayoutHilightImageName = GetLayoutHighlightImageName();

            // background image
            LayoutBackgroundImageName = GetLayoutBackGroundImageName();

            // background highlight image
            LayoutBackgroundHilightImageName = GetLayoutBackGroundHighlightImageName();

            // paper image
            PaperImageNames = GetPaperImageNames();

            // automation id
            AutomationId = GetAutomationId();

            // selected
            Selected = selected;
        }

        /// <summary>
        /// Maps each of the six categories to its localized title; for example, Nup gives
        /// gl_Layout_Nup, and an unlisted category keeps the empty string.
        /// </summary>
        private string GetTitle()
        {
            string title = "";
            switch (_settings.Category)
            {
                case LayoutCategory.Single:
                    title = Resources.Localize.LocalizeStrings.gl_Layout_Single;
                    break;
                case LayoutCategory.Nup:
                    title = Resources.Localize.LocalizeStrings.gl_Layout_Nup;
                    break;
                case LayoutCategory.Bookmark:
                    title = Resources.Localize.LocalizeStrings.gl_Layout_Bookmark;
                    break;
                case LayoutCategory.Shuffle:
                    title = Resources.Localize.LocalizeStrings.gl_Layout_Shuffle;
                    break;
                case LayoutCategory.Seal:
                    title = Resources.Localize.LocalizeStrings.gl_Layout_Seal;
                    break;
                case LayoutCategory.Combination:
                    title = Resources.Localize.LocalizeStrings.gl_Layout_Combination;
                    break;
                default:
                    break;
            }
            // An empty string, not null, for categories without a case, so the Title binding never
            // receives null from here.
            return title;
        }

        /// <summary>
        /// Same category mapping as GetTitle, but to the localized description resources; unlisted
        /// categories yield an empty description.
        /// </summary>
        private string GetDescription()
        {
            string description = "";
            switch (_settings.Category)
            {
                case LayoutCategory.Single:
                    description = Resources.Localize.LocalizeStrings.gl_LayoutDescription_Single;
                    break;
                case LayoutCategory.Nup:
                    description = Resources.Localize.LocalizeStrings.gl_LayoutDescription_Nup;
                    break;
                case LayoutCategory.Bookmark:
                    description = Resources.Localize.LocalizeStrings.gl_LayoutDescription_Bookmark;
                    break;
                case LayoutCategory.Shuffle:
                    description = Resources.Localize.LocalizeStrings.gl_LayoutDescription_Shuffle;
                    break;
                case LayoutCategory.Seal:
                    description = Resources.Localize.LocalizeStrings.gl_LayoutDescription_Seal;
                    break;
                case LayoutCategory.Combination:
                    description = Resources.Localize.LocalizeStrings.gl_LayoutDescription_Combination;
                    break;
                default:
                    break;
            }
            return description;
        }

        /// <summary>
        /// Plain image name per category. The highlight variant from GetLayoutHighlightImageName
        /// differs only in its _dwn ending, for example img_home_nup_nml and img_home_nup_dwn.
        /// </summary>
        private string GetLayoutImageName()
        {
            string name = "";
            switch (_settings.Category)
            {
                case LayoutCategory.Single:
                    name = "img_home_single_nml";
                    break;
                case LayoutCategory.Nup:
                    name = "img_home_nup_nml";
                    break;
                case LayoutCategory.Bookmark:
                    name = "img_home_bookmark_nml";
                    break;
                case LayoutCategory.Shuffle:
                    name = "img_home_shuffle_nml";
                    break;
                case LayoutCategory.Seal:
                    name = "img_home_seal_nml";
                    break;
                case LayoutCategory.Combination:
                    name = "img_home_combi_nml";
                    break;
                default:
                    break;
            }
            return name;
        }

        /// <summary>
        /// Background names insert footer before the same ending; for example, Seal gives
        /// img_home_seal_footer_nml. Combination uses the short form combi here, as in the other
        /// image names.
        /// </summary>
        private string GetLayoutBackGroundImageName()
        {
            string name = "";
            switch (_settings.Category)
            {
                case LayoutCategory.Single:
                    name = "img_home_single_footer_nml";
                    break;
                case LayoutCategory.Nup:
                    name = "img_home_nup_footer_nml";
                    break;
                case LayoutCategory.Bookmark:
                    name = "img_home_bookmark_footer_nml";
                    break;
                case LayoutCategory.Shuffle:
                    name = "img_home_shuffle_footer_nml";
                    break;
                case LayoutCategory.Seal:
                    name = "img_home_seal_footer_nml";
                    break;
                case LayoutCategory.Combination:
                    name = "img_home_combi_footer_nml";
                    break;
                default:
                    break;
            }
            return name;
        }

        /// <summary>
        /// Returns the _dwn counterpart of GetLayoutImageName for the same category.
        /// </summary>
        private string GetLayoutHighlightImageName()
        {
            string name = "";
            switch (_settings.Category)
            {
                case LayoutCategory.Single:
                    name = "img_home_single_dwn";
                    break;
                case LayoutCategory.Nup:
                    name = "img_home_nup_dwn";
                    break;
                case LayoutCategory.Bookmark:
                    name = "img_home_bookmark_dwn";
                    break;
                case LayoutCategory.Shuffle:
                    name = "img_home_shuffle_dwn";
                    break;
                case LayoutCategory.Seal:
                    name = "img_home_seal_dwn";
                    break;
                case LayoutCategory.Combination:
                    name = "img_home_combi_dwn";
                    break;
                default:
                    break;
            }
            return name;
        }

        /// <summary>
        /// Returns the _dwn counterpart of GetLayoutBackGroundImageName; for example, Single gives
        /// img_home_single_footer_dwn.
        /// </summary>
        private string GetLayoutBackGroundHighlightImageName()
        {
            string name = "";
            switch (_settings.Category)
            {
                case LayoutCategory.Single:
                    name = "img_home_single_footer_dwn";
                    break;
                case LayoutCategory.Nup:
                    name = "img_home_nup_footer_dwn";
                    break;
                case LayoutCategory.Bookmark:
                    name = "img_home_bookmark_footer_dwn";
                    break;
                case LayoutCategory.Shuffle:
                    name = "img_home_shuffle_footer_dwn";
                    break;
                case LayoutCategory.Seal:
                    name = "img_home_seal_footer_dwn";
                    break;
                case LayoutCategory.Combination:
                    name = "img_home_combi_footer_dwn";
                    break;
                default:
                    break;
            }
            return name;
        }

        /// <summary>
        /// Builds the paper icon list from the PaperType values that the settings list for this
        /// category, keeping their order.
        /// </summary>
        private IEnumerable<string> GetPaperImageNames()
        {
            // get the paper image name from the layout type
            var paperTypes = _settings.GetValueList<PaperType>(AttributeKey.PaperType);
            var paperImageNames = new List<string>();

            foreach (var paperType in paperTypes)
            {
                switch (paperType)
                {
                    // P maps to the postcard icon, L to the l icon and C to the card icon. Each
                    // listed type adds one entry, and any other type adds nothing.
                    case PaperType.P:
                        paperImageNames.Add("ic_home_paper_postcard.png");
                        break;
                    case PaperType.L:
                        paperImageNames.Add("ic_home_paper_l.png");
                        break;
                    case PaperType.C:
                        paperImageNames.Add("ic_home_paper_card.png");
                        break;
                    default:
                        break;
                }
            }
            // These codes are for unifying the different number of the paper types
            paperImageNames.Add("");
            // Two empty entries always follow the icons. Settings listing P and L give postcard,
            // l, "", "" (four items), while a category with no matching type still gives two.
            paperImageNames.Add("");

            return paperImageNames;
        }

        /// <summary>
        /// Automation ids are ctl_home_layout_ plus the category name, with Combination spelled out
        /// in full, unlike its image names. Unlisted categories get an empty id.
        /// </summary>
        private string GetAutomationId()
        {
            string id = "";
            switch (_settings.Category)
            {
                case LayoutCategory.Single:
                    id = "ctl_home_layout_single";
                    break;
                case LayoutCategory.Nup:
                    id = "ctl_home_layout_nup";
                    break;
                case LayoutCategory.Bookmark:
                    id = "ctl_home_layout_bookmark";
                    break;
                case LayoutCategory.Shuffle:
                    id = "ctl_home_layout_shuffle";
                    break;
                case LayoutCategory.Seal:
                    id = "ctl_home_layout_seal";
                    break;
                case LayoutCategory.Combination:
                    id = "ctl_home_layout_combination";
                    break;
                default:
                    break;
            }
            return id;
        }

        #region Command

        /// <summary>
        /// Start of a touch: highlight only when touch is enabled.
        /// </summary>
        private void TouchDownCommand ()
        {
            // Disabled items ignore touch down entirely, so no highlight appears while pressed.
            if (TouchEnabled)
            {
                Highlighted = true;
            }
        }

        /// <summary>
        /// The touch ended outside the item, so the highlight is dropped without selecting.
        /// </summary>
        private void TouchUpOutSideCommand ()
        {
            Highlighted = false;
        }

        private void TouchUpInsideCommand ()
        {
            // The highlight is cleared before the callback runs, so the callback sees Highlighted
            // as false.
            Highlighted = false;
            Selected(this);
        }

        #endregion //Command
    }
}
