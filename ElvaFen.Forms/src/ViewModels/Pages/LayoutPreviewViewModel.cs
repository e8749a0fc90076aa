/*
 * Drives a layout preview page for printing: Initialize takes the PrintSettings and the page
 * title, and OnAppearing builds a PrintImageRenderer over the selected photos, or over placeholder
 * images when none are selected. UpdatePreview turns the renderer into one LayoutPreviewItem per
 * page, and each item renders its image lazily through the shared _previewTasks runner when the
 * image loader asks for its stream. Choosing a setting attribute and then a value writes the value
 * into both the settings and the stored preferences, then rebuilds the renderer and the preview.
 * Print and save both render every page through RenderImageAsync: print stores the pages as
 * history or temporary images and hands them to the link manager, while save exports each page.
 * _settings is read without a null check, so Initialize must supply it before OnAppearing runs.
 */
using CarouselView.FormsPlugin.Abstractions;
using FFImageLoading.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using ElvaFen.Forms.Common;
using ElvaFen.Forms.Common.Binding;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Models;
using ElvaFen.Forms.Models.ApplicationLink;
using ElvaFen.Forms.Models.PrintHistory;
using ElvaFen.Forms.Models.Photo;
using ElvaFen.Forms.Resources.Automation;
using ElvaFen.Forms.Resources.Localize;
using ElvaFen.Forms.ViewModels.Pages.Base;
using ElvaFen.Forms.Views.Pages;
using ElvaFen.Models.Common;
using ElvaFen.Models.Layout;
using ElvaFen.Models.Log;
using ElvaFen.Models.Preference;
using ElvaFen.Models.PrintCapabilities;
using ElvaFen.Models.PrintSettings;

namespace ElvaFen.Forms.ViewModels.Pages
{
    public class LayoutPreviewViewModel : BaseViewModel
    {
        /// <summary>
        /// Dictionary keys that Initialize reads from its parameter. When the parameter is not
        /// null, both keys must be present, because the dictionary indexer throws
        /// KeyNotFoundException for a missing key.
        /// </summary>
        public const string InitializeParamPageTitle = "PageTitle";
        public const string InitializeParamPrintSettings = "PrintSettings";

        /// <summary>
        /// These sizes are static, so every instance shares them, and so does
        /// LayoutPreviewItem.LoadSuccessCommand. OnPreviewSizeChange writes them. UpdatePreview
        /// reads them only when it builds the preview option, so a new size takes effect at the
        /// next preview rebuild.
        /// </summary>
        public static int PreviewImageWidth = 300;
        public static int PreviewImageHeight = 300;

        #region Property attribute

        /// <summary>
        /// This limit is used in three places: PageCount compares against it to set
        /// IsOverPageForPrint, SetSendImages uses it to pick which pages to send, and GetPhotoList
        /// uses it as the number of placeholder images when nothing is selected.
        /// </summary>
        private int MaxPrintPage = 20;

        private ObservableCollection<LayoutPreviewItem> _layoutPreviewItemList;
        private int _currentPagePosition;
        private int _pageCount;
        private bool _isLastPage;

        private string _previewPageNumberString;

        /// <summary>
        /// Attribute names whose preference key gets the layout category appended, so a LayoutType
        /// choice is remembered separately for each category. See GetPreferenceKey for a worked
        /// key.
        /// </summary>
        private readonly IReadOnlyList<string> CategoryPreferenceAttribute = new List<string>
        {
            AttributeKey.LayoutType.ToString(),
        };

        private bool _isOverPageForPrint;

        private bool _isPhotoSelected;

        private DelegateCommand _nextPage;

        private DelegateCommand _prevPage;

        private AsyncDelegateCommand _toPhotoSelect;

        private DelegateCommand _ReShuffle;

        private ICommand _executePrint;

        private ICommand _savePhotoLibrary;

        /// <summary>
        /// A single runner is shared by every preview page source. UpdatePreview and OnDisappearing
        /// call CancelTask on it, so renders still pending from an old preview list do not keep
        /// running after a rebuild or after the page is left.
        /// </summary>
        private AsyncTaskUtils<Stream> _previewTasks = new AsyncTaskUtils<Stream>();

        /// <summary>
        /// Builds the Key of each LayoutStreamImageSource from the renderer, the page index and the
        /// option. UpdatePreview calls Update on it only when it is asked to refresh the cache
        /// keys.
        /// </summary>
        private LayoutKeyGenerator _previewCacheKey = new LayoutKeyGenerator(LayoutKeyGenerator.PreviewPrefix);

        ObservableCollection<PrintSettingItem> _attributeItems;
        ObservableCollection<PrintSettingItem> _valueItems;

        PrintSettingItem _selectedAttributeItem;
        PrintSettingItem _selectedValueItem;

        double _selectedOriginX;
        double _arrowOriginX;
        /// <summary>
        /// The offset is zero, so ArrowOriginX always equals SelectedOriginX.
        /// </summary>
        const double SettingArrowOffset = 0;

        DelegateCommand _swichTrimming;
        bool _isShuffleLayout;
        bool _isEnableTrimming;
        bool _isTrimming;

        public ObservableCollection<LayoutPreviewItem> LayoutPreviewItemList
        {
            get => _layoutPreviewItemList;
            set => SetProperty(ref _layoutPreviewItemList, value);
        }

        public int CurrentPagePosition
        {
            get => _currentPagePosition;
            set
            {
                // Out-of-range positions are silently ignored, so NextPage and PrevPage need no
                // bounds checks of their own.
                if (0 <= value && value < _pageCount)
                {
                    SetProperty(ref _currentPagePosition, value);
                    this.SetPageNumberString();
                    // For example, with 3 pages and position 2 the test is 3 <= 3, so the
                    // last-page flag turns on, which lets the view hide its next-page control.
                    this.IsLastPage = this.PageCount <= this.CurrentPagePosition + 1;
                }
            }
        }

        /// <summary>
        /// Every assignment refreshes three things: the page label, the over-limit flag and the
        /// last-page flag. For one page or fewer the page is treated as the last page no matter
        /// what the position is.
        /// </summary>
        public int PageCount
        {
            get => _pageCount;
            set
            {
                SetProperty(ref _pageCount, value);
                this.SetPageNumberString();
                // For example, with the limit at 20, a 21-page layout sets the flag and a 20-page
                // layout clears it. CheckOverPrintablePageNum and SetSendImages both read this
                // flag.
                this.IsOverPageForPrint = this.MaxPrintPage < this.PageCount; // print limit
                if (value <= 1)
                {
                    this.IsLastPage = true;
                }
                else
                {
                    IsLastPage = PageCount <= CurrentPagePosition + 1;
                }
            }
        }

        public bool IsLastPage
        {
            get => _isLastPage;
            set => SetProperty(ref _isLastPage, value);
        }

        /// <summary>
        /// This is a plain property that raises no change notification. UpdatePreview and
        /// RenderImageAsync set it from the renderer, and CheckLayoutHasBlank reads it before
        /// printing or saving.
        /// </summary>
        public bool HasBlank { get; set; }

        public string PreviewPageNumberString
        {
            get => _previewPageNumberString;
            set => SetProperty(ref _previewPageNumberString, value);
        }

        public bool IsOverPageForPrint
        {
            get => _isOverPageForPrint;
            set => SetProperty(ref _isOverPageForPrint, value);
        }

        public bool IsPhotoSelected
        {
            get => _isPhotoSelected;
            set => SetProperty(ref _isPhotoSelected, value);
        }

        /// <summary>
        /// The command is created on first read and the same instance is returned afterwards. The
        /// other command properties in this class follow the same pattern, except
        /// LayoutPreviewItem.LoadSuccess.
        /// </summary>
        public DelegateCommand NextPage
        {
            get
            {
                if (_nextPage == null)
                {
                    _nextPage = new DelegateCommand(NextPageCommand);
                }
                return _nextPage;
            }
        }

        public DelegateCommand PrevPage
        {
            get
            {
                if (_prevPage == null)
                {
                    _prevPage = new DelegateCommand(PrevPageCommand);
                }
                return _prevPage;
            }
        }

        public AsyncDelegateCommand ToPhotoSelect
        {
            get
            {
                if (this._toPhotoSelect == null)
                {
                    this._toPhotoSelect = new AsyncDelegateCommand(ToAlbumSelectCommand);
                }
                return this._toPhotoSelect;
            }
        }

        public DelegateCommand ReShuffle
        {
            get
            {
                if (_ReShuffle == null)
                {
                    _ReShuffle = new DelegateCommand(ReShuffleCommand);
                }
                return _ReShuffle;
            }
        }

        public ICommand ExecutePrint
        {
            get
            {
                if (this._executePrint == null)
                {
                    this._executePrint = new AsyncDelegateCommand(ExecutePrintCommand);
                }
                return this._executePrint;
            }
        }

        public ICommand SavePhotoLibrary
        {
            get
            {
                if (this._savePhotoLibrary == null)
                {
                    this._savePhotoLibrary = new AsyncDelegateCommand(SavePhotoLibraryCommand);
                }
                return this._savePhotoLibrary;
            }
        }

        public ObservableCollection<PrintSettingItem> AttributeItems
        {
            get => _attributeItems;
            set => SetProperty(ref _attributeItems, value);
        }

        public ObservableCollection<PrintSettingItem> ValueItems
        {
            get => _valueItems;
            set => SetProperty(ref _valueItems, value);
        }

        /// <summary>
        /// The setter ignores the result of SetProperty. Assigning the same item again therefore
        /// still runs SetSettingAttribute, which marks the item as selected and rebuilds ValueItems
        /// for that attribute.
        /// </summary>
        public PrintSettingItem SelectedAttributeItem
        {
            get { return _selectedAttributeItem; }
            set
            {
                SetProperty(ref _selectedAttributeItem, value);
                SetSettingAttribute(_selectedAttributeItem);
            }
        }

        /// <summary>
        /// Choosing a value goes straight through SetSettingValue. That method applies the value to
        /// the settings, saves it as a preference and rebuilds the preview, so one tap here
        /// re-renders every page.
        /// </summary>
        public PrintSettingItem SelectedValueItem
        {
            get { return _selectedValueItem; }
            set
            {
                SetProperty(ref _selectedValueItem, value);
                SetSettingValue(_selectedValueItem);
            }
        }

        public double SelectedOriginX
        {
            get { return this._selectedOriginX; }
            set
            {
                SetProperty(ref _selectedOriginX, value);
                // Moves the indicator arrow along with the selected toolbar item.
                ArrowOriginX = SelectedOriginX + SettingArrowOffset;
            }
        }

        public double ArrowOriginX
        {
            get => _arrowOriginX;
            set => SetProperty(ref _arrowOriginX, value);
        }

        /// <summary>
        /// Flips between the Crop and Inside fitting methods and re-renders; see
        /// SwichTrimmingCommand.
        /// </summary>
        public DelegateCommand SwichTrimming
        {
            get
            {
                if (this._swichTrimming == null)
                {
                    this._swichTrimming = new DelegateCommand(SwichTrimmingCommand);
                }
                return this._swichTrimming;
            }
        }

        public bool IsShuffleLayout
        {
            get => _isShuffleLayout;
            set => SetProperty(ref _isShuffleLayout, value);
        }

        public bool IsEnableTrimming
        {
            get => _isEnableTrimming;
            set => SetProperty(ref _isEnableTrimming, value);
        }

        public bool IsTrimming
        {
            get => _isTrimming;
            set => SetProperty(ref _isTrimming, value);
        }

        /// <summary>
        /// Set only by Initialize. Every setting read and write in this class goes through this
        /// object, so the values changed on this page persist for as long as the caller keeps the
        /// same instance.
        /// </summary>
        private PrintSettings _settings;

        /// <summary>
        /// Records the attribute chosen last. SetSettingValue and SetPtrintSetting read it to
        /// decide which setting the picked value belongs to, so an attribute must be chosen before
        /// any value is applied.
        /// </summary>
        private AttributeKey _selectAttribute;

        #endregion Property attribute
        /// <summary>
        /// Created lazily by UpdatePreview or RenderImageAsync. The preview and the printed or
        /// saved output share this one renderer, so the pages that are output have the same
        /// arrangement as the pages that were previewed.
        /// </summary>
        private PrintImageRenderer _renderer = null;

        /// <summary>
        /// A snapshot of the selected photo IDs, taken in OnDisappearing. OnAppearing compares the
        /// current selection against it to decide whether the preview must be rebuilt.
        /// </summary>
        private List<string> _lastSelectedIds = null;
        #region LifeCycle
        /// <summary>
        /// The collections are created up front so that bindings and CreateSettingAttributeItems
        /// always start from empty, non-null lists. Initialize normally replaces the title.
        /// </summary>
        public LayoutPreviewViewModel()
        {
            this.Title = "Layout Select";

            // Property
            this.LayoutPreviewItemList = new ObservableCollection<LayoutPreviewItem>();

            this.AttributeItems = new ObservableCollection<PrintSettingItem>();
            this.ValueItems = new ObservableCollection<PrintSettingItem>();
        }

        public override void Initialize(object param)
        {
            base.Initialize(param);

            // The parameter is cast with `as`. If it is not a Dictionary<string, object>, the
            // following indexer access throws NullReferenceException. If the parameter is null,
            // _settings stays unset.
            if (param != null)
            {
                Dictionary<string, object> dictionary = param as Dictionary<string, object>;
                this._settings = dictionary[LayoutPreviewViewModel.InitializeParamPrintSettings] as PrintSettings;
                Title = dictionary[InitializeParamPageTitle] as string;
            }
        }


        /// <summary>
        /// The trimming toggle is disabled for the Shuffle category.
        /// CreateSettingAttributeItems may override this from the Borderless value.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();
            // These two flags are set again on every appearance, before
            // CreateSettingAttributeItems runs. That call can then override IsEnableTrimming from
            // the current Borderless value.
            IsShuffleLayout = _settings.Category == LayoutCategory.Shuffle;
            IsEnableTrimming = _settings.Category != LayoutCategory.Shuffle;
            // The attribute toolbar is built only the first time, because the method returns early
            // when items already exist. Its trailing Borderless check still runs on every
            // appearance.
            this.CreateSettingAttributeItems();

            // レイアウトフォトを変更したら変更してやる
            bool updatePageNumber = true;
            // Finds out whether the selection changed while the page was hidden. Traced: if the
            // last IDs were [a,b] and the current IDs are [a,b], nothing is reset; [b,a] or
            // [a,b,c] rebuilds everything. An empty current selection always gives true, because
            // idsCnt is 0.
            var ids = PhotoSelectionService.Instance.SelectedPhotos?.Where(x => x != null)?.Select(x => x.Id)?.ToList();
            int idsCnt = ids?.Count ?? 0;
            int lastIdsCnt = _lastSelectedIds?.Count ?? 0;
            if (idsCnt > 0 && idsCnt == lastIdsCnt)
            {
                updatePageNumber = false;
                for (var i = 0; i < idsCnt; i++)
                {
                    if (ids[i] != _lastSelectedIds[i])
                    {
                        updatePageNumber = true;
                        break;
                    }
                }
            }
            // The same flag controls all three steps: rebuilding the renderer, returning to page
            // one, and refreshing the cache keys. When the selection is unchanged, the existing
            // renderer, page position and cached images are kept, but the page list is still
            // rebuilt.
            this.UpdatePreview(updatePageNumber, updatePageNumber, updatePageNumber);
        }

        /// <summary>
        /// Pending renders are cancelled before the snapshot is taken. OnAppearing compares against
        /// this snapshot when the user comes back, for example from photo selection.
        /// </summary>
        public override void OnDisappearing()
        {
            this._previewTasks.CancelTask();
            _lastSelectedIds = PhotoSelectionService.Instance.SelectedPhotos?.Where(x => x != null )?.Select(x => x.Id)?.ToList();
            base.OnDisappearing();
        }
        /// <summary>
        /// When photos are selected, the user must confirm discarding them first. Confirming clears
        /// both the selected and the temporary selections and then navigates back. Declining keeps
        /// the page open. With no selection, the page navigates back at once.
        /// </summary>
        public async override void OnBack()
        {
            bool possibleToBack = true;
            if (0 < PhotoSelectionService.Instance.SelectedPhotos.Count)
            {
                if (await PhotoSelectionService.Instance.ConfirmDeselectPhotos())
                {
                    PhotoSelectionService.Instance.SelectedPhotos.Clear();
                    PhotoSelectionService.Instance.TempSelectedPhotos.Clear();
                }
                else
                {
                    possibleToBack = false;
                }
            }
            if (possibleToBack)
            {
                base.OnBack();
            }
        }

        // 戻るハードウェアキー
        public override bool? OnBackButtonPressed()
        {
            // OnBack is async void, so this returns true as soon as OnBack reaches its
            // confirmation await. That marks the hardware back press as handled, and any actual
            // navigation happens later inside OnBack.
            this.OnBack();
            return true;
        }

        /// <summary>
        /// This only stores the sizes; it does not render anything.
        /// </summary>
        public void OnPreviewSizeChange(Xamarin.Forms.Rectangle previewRect, Xamarin.Forms.Rectangle pageRect)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                // On Android the preview area's own size is used. Fractions are cut off by the int
                // cast.
                PreviewImageWidth = (int)previewRect.Width;
                PreviewImageHeight = (int)previewRect.Height;
            }
            else
            {
                // On other platforms the preview size is a square of half the page's longer side.
                // For a 700 x 1001.6 page: max is 1001.6, the cast gives 1001, and integer
                // division gives 500 x 500.
                double pageSize = Math.Max(pageRect.Width, pageRect.Height);
                PreviewImageWidth = (int)pageSize / 2;
                PreviewImageHeight = (int)pageSize / 2;
            }
        }

        public override void OnOrientationChange(DeviceOrientation newOrientation)
        {
            base.OnOrientationChange(newOrientation);
            if (Device.RuntimePlatform == Device.Android)
            {
                // On Android the preview is re-rendered so the new size limit applies. The
                // renderer, the page position and the cache keys are kept. Other platforms do not
                // re-render on rotation.
                this.UpdatePreview(false, false, false);
            }
        }
        #endregion LifeCycle

        #region private

        /// <summary>
        /// The three flags control, in order: whether a new renderer is built, whether the view
        /// returns to page one, and whether new cache keys are drawn. A renderer is built anyway if
        /// none exists yet. Nothing is drawn here; every page gets an image source that renders
        /// only when the image loader requests it.
        /// </summary>
        private void UpdatePreview(bool initLayout, bool initPageNumber, bool updatePreviewCache)
        {
            // Cancelling first stops page sources from the list being replaced from rendering with
            // outdated settings.
            this._previewTasks.CancelTask();

            if (updatePreviewCache)
            {
                this._previewCacheKey.Update();
            }

            // プレビュー用レンダラー作る
            if (this._renderer == null || initLayout)
            {
                // 選択している写真のIDを取得、レンダラーに渡す
                var photoIdList = this.GetPhotoList();
                // GetPhotoList also sets IsPhotoSelected, so this step switches the page between
                // real photos and placeholders.
                this._renderer = this.CreateRenderer(photoIdList);
            }

            // 表示位置の初期化
            if (initPageNumber)
            {
                // This reset is checked against the previous page count, because SetPageCount runs
                // afterwards. On the very first rebuild _pageCount is still 0, so the setter
                // ignores the assignment and the field keeps its default of 0.
                this.CurrentPagePosition = 0;
            }

            // 表示中のレイアウトのページ数を取得
            this.SetPageCount(this._renderer);
            this.HasBlank = this._renderer.HasBlank();

            // Previews are rendered at paper size and limited to the static preview dimensions.
            // Printing renders with IsPaperSize false, and saving renders with IsPaperSize true;
            // neither sets a size limit.
            PrintImageOption option = new PrintImageOption
            {
                IsPaperSize = true,
                LimitSize = new System.Drawing.Size(PreviewImageWidth, PreviewImageHeight),
            };

            ObservableCollection<LayoutPreviewItem> list = new ObservableCollection<LayoutPreviewItem>();
            // One item is made per page, and the page index is captured in each item's stream
            // factory. The collection is swapped in whole afterwards, so bindings see one
            // replacement instead of many additions.
            for (int page = 0; page < this.PageCount; ++page)
            {
                LayoutPreviewItem previewItem = new LayoutPreviewItem()
                {
                    PreviewSource = this.RenderPreviewPage(this._renderer, page, option),
                };
                list.Add(previewItem);
            }
            this.LayoutPreviewItemList = list;
        }

        /// <summary>
        /// Renders every page in order on a thread-pool task and gives each page stream to the
        /// writer; the stream is disposed once the writer returns. After an IOException,
        /// prepareRetry gets the number of pages left and the loop resumes at the page that failed.
        /// Traced with 10 pages failing at index 6: 4 pages are left, prepareRetry(4) runs and page
        /// 6 is tried again. A second failure there also leaves 4, which equals the last count, so
        /// the exception is rethrown. A later failure at index 8 leaves 2, so a retry is allowed
        /// again.
        /// </summary>
        private async Task RenderImageAsync(Action<Stream, CancellationToken> writer, Action<int> prepareRetry, bool isPaperSize, CancellationToken cancelToken)
        {
            // プレビュー用レンダラー作る
            if (this._renderer == null)
            {
                // 写真リスト
                var photoIdList = this.GetPhotoList();
                this._renderer = this.CreateRenderer(photoIdList);
            }
            // 表示中のレイアウトのページ数を取得
            this.SetPageCount(this._renderer);
            this.HasBlank = this._renderer.HasBlank();
            PrintImageOption option = new PrintImageOption { IsPaperSize = isPaperSize };
            await Task.Run(() =>
            {
                int lastRetryCount = 0;
                int page = 0;
                while (page < this.PageCount)
                {
                    try
                    {
                        for (; page < this.PageCount; ++page)
                        {
                            // LayoutImageRender returns the stream rewound to the start. The
                            // writer must finish reading it before the using block disposes it.
                            using (Stream stream = this.LayoutImageRender(this._renderer, page, option, cancelToken))
                            {
                                // 書き込みを依頼
                                writer(stream, cancelToken);
                            }

                            // Cancellation is checked only after a page has been written, so a
                            // cancelled run still finishes the page it is on. The resulting
                            // OperationCanceledException is not an IOException, so the general
                            // catch below logs it and rethrows it.
                            cancelToken.ThrowIfCancellationRequested();
                        }
                    }
                    // ストレージフル
                    catch (IOException e)
                    {
                        DebugLog.Error(this, e);
                        bool isRetry = false;
                        // Without a retry callback, as in the temporary-image and export paths,
                        // the first IOException is rethrown.
                        if (prepareRetry != null)
                        {
                            // リトライ時の残りページ数を求める
                            int retryRestCount = this.PageCount - page;
                            // A retry is allowed only when the failure happens at a different
                            // remaining count than last time. A page that keeps failing at the
                            // same place therefore ends the loop instead of retrying forever.
                            if (retryRestCount != lastRetryCount)
                            {
                                lastRetryCount = retryRestCount;
                                try
                                {
                                    prepareRetry(retryRestCount);
                                    isRetry = true;
                                }
                                catch (Exception exc)
                                {
                                    // If preparing the retry fails, isRetry stays false, so the
                                    // original IOException is rethrown rather than the exception
                                    // from prepareRetry.
                                    DebugLog.Error(this, exc);
                                }
                            }
                        }
                        if (!isRetry)
                        {
                            throw;
                        }
                    }
                    // その他エラー
                    catch (Exception e)
                    {
                        DebugLog.Error(this, e);
                        throw;
                    }
                }
            });
        }

        /// <summary>
        /// 表示している写真を取得
        /// </summary>
        /// <returns></returns>
        private List<IBaseImage> GetPhotoList()
        {
            // The selection is copied into a new list, so later changes to PhotoSelectionService's
            // list do not change the list the renderer is given.
            var photos = new List<IBaseImage>(PhotoSelectionService.Instance.SelectedPhotos.Select(x => x));

            int imageCount = photos.Count;
            // With no selection, the renderer gets MaxPrintPage placeholders, cycling through the
            // five entries. Traced with 20: tempIndex runs 0..4, wraps to 0 after the fifth entry,
            // and each placeholder appears four times.
            if (imageCount <= 0)
            {
                this.IsPhotoSelected = false;
                IList<IBaseImage> tmpPhotos = new List<IBaseImage>
                {
                    new TmpPhoto{ Id="img_preview_tmpimage_1" },
                    new TmpPhoto{ Id="img_preview_tmpimage_2" },
                    new TmpPhoto{ Id="img_preview_tmpimage_3" },
                    new TmpPhoto{ Id="img_preview_tmpimage_4" },
                    new TmpPhoto{ Id="img_preview_tmpimage_5" },
                };
                // for OverPagePreview
                int imageNum = this.MaxPrintPage;

                // テスト画像をリピート用リストに詰め込む
                photos.Clear();
                int tempIndex = 0;
                for (int count = 0; count < imageNum; ++count)
                {
                    photos.Add(tmpPhotos[tempIndex]);
                    ++tempIndex;
                    if (tmpPhotos.Count() <= tempIndex)
                    {
                        tempIndex = 0;
                    }
                }
            }
            else
            {
                this.IsPhotoSelected = true;
            }
            return photos;
        }

        /// <summary>
        /// レイアウトの写真を差し替える、再計算リクエストサブミット
        /// </summary>
        /// <param name="imageList"></param>
        private PrintImageRenderer CreateRenderer(List<IBaseImage> imageList)
        {
            // The renderer takes the settings attributes as they are now. That is why any change
            // to a setting passes initLayout as true to UpdatePreview, so a new renderer picks up
            // the change.
            IReadOnlyDictionary<AttributeKey, string> attributes = this._settings.Attributes;
            // The canvas implementation comes from the platform through DependencyService, so
            // rendering differs by platform.
            ICanvasCreator canvasCreator = DependencyService.Get<ICanvasCreator>();
            PrintImageRenderer renderer = new PrintImageRenderer(attributes, canvasCreator);

            renderer.SetImageList(imageList);
            return renderer;
        }

        /// <summary>
        /// レイアウトの全ページ数を取得
        /// </summary>
        /// <param name="renderer"></param>
        private void SetPageCount(PrintImageRenderer renderer)
        {
            // With no selection, the count is fixed at 1, so only the first placeholder page is
            // shown even though the placeholder list can fill more pages. This also keeps
            // IsOverPageForPrint false.
            int pageCount = 0;
            if (PhotoSelectionService.Instance.SelectedPhotos.Count > 0)
            {
                pageCount = renderer.GetPageCount();
            }
            else
            {
                pageCount = 1;
            }
            this.PageCount = pageCount;
        }

        /// <summary>
        /// レイアウト画像作成
        /// </summary>
        /// <param name="layout"></param>
        private Stream LayoutImageRender(PrintImageRenderer renderer, int pageIndex, PrintImageOption option, CancellationToken cancelToken)
        {
            // The stream is rewound after rendering so that readers start at the first byte. The
            // caller owns the stream and must dispose it.
            MemoryStream stream = new MemoryStream();
            renderer.Render(stream, pageIndex, option, cancelToken);
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// 指定ページのレイアウト画像をロードするImageSourceを生成する。
        /// </summary>
        /// <param name="renderer"></param>
        /// <param name="pageIndex"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        private ImageSource RenderPreviewPage(PrintImageRenderer renderer, int pageIndex, PrintImageOption option)
        {
            // The source holds only a cache key and a factory; the page is rendered only when the
            // factory is called. The factory captures this renderer and this page index, so a
            // source keeps using the renderer it was created with even after _renderer has been
            // replaced.
            return new LayoutStreamImageSource()
            {
                Key = this._previewCacheKey.MakeKey(renderer, pageIndex, option),
                Stream = (token) =>
                {
                    // The page index and the option are passed as a tuple input to the shared task
                    // runner, which also receives the loader's cancellation token. Input of any
                    // other type produces a null stream.
                    Task<Stream> task = this._previewTasks.RunTask((input, cancelToken) =>
                    {
                        if (input is Tuple<int, PrintImageOption> tuple)
                        {
                            return this.LayoutImageRender(renderer, tuple.Item1, tuple.Item2, cancelToken);
                        }
                        return null;
                    }, Tuple.Create(pageIndex, option), token);
                    // The continuation only logs the outcome and handles a failed render; the
                    // caller still receives the original task. The try/catch keeps an exception
                    // thrown while handling the failure from surfacing as an unobserved fault.
                    task.ContinueWith(t =>
                    {
                        try {
                            if (t.Status == TaskStatus.RanToCompletion) DebugLog.Info(this, "RenderPreviewPage SUCCESS");
                            if (t.IsCanceled) DebugLog.Info(this, "RenderPreviewPage CANCEL");
                            if (t.IsFaulted)
                            {
                                bool imageResult = true;
                                // The existence check runs only with a real selection. With
                                // placeholders, imageResult stays true and the failure is only
                                // logged.
                                if(PhotoSelectionService.Instance.SelectedPhotos.Count > 0)
                                {
                                    foreach (var img in renderer.EnumPageLayoutImages(pageIndex))
                                    {
                                        if (img is IPhoto photo && !photo.Exists())
                                        {
                                            imageResult = false;
                                            break;
                                        }
                                    }
                                }
                                if (imageResult == false)
                                {
                                    // Preview再生成
                                    PhotoSelectionService.Instance.SelectedPhotos.Clear();
                                    DebugLog.Info(this, "RenderPreviewPage ERROR: Image Not Exist");
                                    // UpdatePreview replaces bound properties and the alert shows
                                    // UI, so both are run on the main thread rather than on the
                                    // thread running the continuation.
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        this.UpdatePreview(true, true, true);
                                        NavigationService.Instance.DisplayAlertAsync(LocalizeStrings.ms_Unknown_Error, LocalizeStrings.gl_OK);
                                    });
                                }
                                else
                                {
                                    DebugLog.Info(this, "RenderPreviewPage ERROR: !!!!!!!!!!!! Other Error)");
                                }
                            }
                        } catch (Exception e) {
                            DebugLog.Error(this, e);
                        }
                    });
                    return task;
                },
            };
        }

        /// <summary>
        /// ページ番号表示を更新
        /// </summary>
        private void SetPageNumberString()
        {
            // The page number is shown 1-based. For example, position 0 with 3 pages passes 1 and
            // 3 to the localized format.
            this.PreviewPageNumberString = string.Format(LocalizeStrings.gl_Preview_Page_Number, this.CurrentPagePosition + 1, this.PageCount);
        }

        #endregion private

        #region ViewBinding

        /// <summary>
        /// レイアウト再生成
        /// </summary>
        private void ReShuffleCommand()
        {
            // Rearranges the existing renderer's layout in place, so _renderer must already exist.
            // OnAppearing creates it. The renderer is kept, the view returns to page one, and
            // fresh cache keys are drawn.
            this._renderer.RefreshLayout();

            this.UpdatePreview(false, true, true);
        }

        /// <summary>
        /// 写真選択画面へ
        /// </summary>
        /// <returns></returns>
        private async Task ToAlbumSelectCommand()
        {
            // Stops quietly if photo-library or storage access is not granted.
            if (!await UIUtils.AccessPhotoLibraryAndStorageAsync())
            {
                return;
            }

            // The selection screen is told which layout category is active.
            PhotoSelectionService.Instance.SelectedLayoutCategory = this._settings.Category;
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Each platform opens a different screen: iOS shows album selection modally and
                // Android pushes photo selection. Other platforms do nothing.
                await NavigationService.Instance.PushModalAsync<AlbumSelectViewModel>(null, true);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                await NavigationService.Instance.PushAsync<PhotoSelectViewModel>(null, true);
            }
        }

        /// <summary>
        /// 次ページ表示
        /// </summary>
        private void NextPageCommand()
        {
            // There is no bounds check here: at the last page the CurrentPagePosition setter
            // ignores the out-of-range value, so nothing happens. PrevPageCommand behaves the same
            // way at the first page.
            this.CurrentPagePosition = this.CurrentPagePosition + 1;
        }

        /// <summary>
        /// 前ページ表示
        /// </summary>
        private void PrevPageCommand()
        {
            this.CurrentPagePosition = this.CurrentPagePosition - 1;
        }

        /// <summary>
        /// プリントコマンド
        /// </summary>
        private async Task ExecutePrintCommand()
        {
            // Leftover temporary images are cleared before any check runs, so only images from
            // this print run can be sent.
            PrintHistoryService.Instance.ClearTmpImages();
            {
                // The steps run in a fixed order, and each can end the command: the blank-slot
                // check, the page-limit check, Android storage access, then whether the link
                // target can be opened. Only after all of them pass is the borderless notice shown
                // and the rendering started.
                bool isContinue = await this.CheckLayoutHasBlank();
                if (!isContinue)
                {
                    return;
                }
            }

            // 印刷可能枚数の超過で印刷するか確認ダイアログを出す
            {
                bool isContinue = await this.CheckOverPrintablePageNum();
                if (!isContinue)
                {
                    return;
                }
            }
            if (Device.RuntimePlatform == Device.Android)
            {
                if (!await UIUtils.AccessStorage())
                {
                    return;
                }
            }
            IApplicationLinkManager linkManager = DependencyService.Get<IApplicationLinkManager>();
            if (!await ApplicationLink.CanOpenCPISAsync(linkManager))
            {
                return;
            }

            await NavigationService.Instance.DisplayAlertAsync(
                LocalizeStrings.ms_Confirm_Borderless_Print_Setting,
                LocalizeStrings.gl_OK);

            await ExceptionUtils.CatchAsync(
                async () =>
                {
                    // 処理中ダイアログ
                    CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
                    ((App)Application.Current).BeginIgnoringOpenFile();
                    // The dialog's cancel action cancels the token. The render loop and the steps
                    // that follow check that token.
                    NavigationService.Instance.ShowProgressDialog(
                        LocalizeStrings.ms_Preparing,
                        () => cancelTokenSource.Cancel());

                    IPreference preference = DependencyService.Get<IPreference>();
                    // History saving is on by default when the preference has never been stored.
                    bool isSaveHistory = preference.GetBool(PreferenceKey.IsSavePrintHistory, true);

                    // The attributes are handed over before rendering starts, so the history
                    // service has them along with the images.
                    PrintHistoryService.Instance.PrintSettingAttributes = this._settings.Attributes;

                    // The continuation runs only after every page has been written. It rethrows a
                    // render failure as the task's AggregateException, honours a cancel, picks the
                    // images to send, and opens them through the link manager. Awaiting the
                    // continuation sends any exception on to CatchAsync.
                    await Task.Run(async () => await this.AddHistory(isSaveHistory, cancelTokenSource.Token)).ContinueWith((t) =>
                    {
                        if (t.IsFaulted)
                        {
                            throw t.Exception;
                        }
                        cancelTokenSource.Token.ThrowIfCancellationRequested();
                        var images = this.SetSendImages(isSaveHistory, cancelTokenSource.Token);

                        if (images == null)
                        {
                            // An empty image source becomes a plain exception, so the user sees
                            // the unknown-error alert.
                            throw new Exception();
                        }

                        linkManager.OpenCPIS(images.ToArray(), cancelTokenSource.Token);
                    });

                    // On success the dialog is closed here. On failure the error handler closes it
                    // and clears the temporary images.
                    NavigationService.Instance.DissmissProgressDialog();
                },
                async (type, e) =>
                {
                    PrintHistoryService.Instance.ClearTmpImages();
                    NavigationService.Instance.DissmissProgressDialog();
                    // A user cancel ends silently. A FileIO failure shows the not-enough-space
                    // message, and any other failure shows the unknown-error message.
                    if (type != ExceptionType.Cancel)
                    {
                        if (type == ExceptionType.FileIO)
                        {
                            await NavigationService.Instance.DisplayAlertAsync(LocalizeStrings.ms_Not_Enough_Space, LocalizeStrings.gl_OK);
                        }
                        else
                        {
                            await NavigationService.Instance.DisplayAlertAsync(
                                LocalizeStrings.ms_Unknown_Error,
                                LocalizeStrings.gl_OK);
                        }
                    }
                }, () =>
                {
                    ((App)Application.Current).EndIgnoringOpenFile();
                });
        }

        /// <summary>
        /// レイアウト画像に空きがあるかの確認
        /// </summary>
        /// <returns></returns>
        private async Task<bool> CheckLayoutHasBlank()
        {
            bool isContinue = true;
            // Returns true without showing a dialog when the layout has no blank slots. Otherwise
            // the user's Yes or No answer decides.
            if (this.HasBlank)
            {
                bool result = await NavigationService.Instance.DisplayAlertAsync(
                          LocalizeStrings.ms_Confirm_Layout_Space,
                          LocalizeStrings.gl_Yes,
                          LocalizeStrings.gl_No);
                if (result == true)
                {
                    isContinue = true;
                }
                else if (result == false)
                {
                    isContinue = false;
                }
            }
            return isContinue;
        }

        /// <summary>
        /// 印刷可能枚数以上のレイアウトの確認
        /// </summary>
        /// <returns></returns>
        private async Task<bool> CheckOverPrintablePageNum()
        {
            bool isContinue = true;
            // Asks only when the layout has more pages than MaxPrintPage. Choosing Yes continues,
            // and SetSendImages then sends just the last MaxPrintPage pages.
            if (this.IsOverPageForPrint)
            {
                bool result = await NavigationService.Instance.DisplayAlertAsync(
                        LocalizeStrings.ms_Max_Count_Pages,
                        LocalizeStrings.gl_Yes,
                        LocalizeStrings.gl_No);
                if (result == true)
                {
                    isContinue = true;
                }
                else if (result == false)
                {
                    isContinue = false;
                }
            }
            return isContinue;
        }

        /// <summary>
        /// 履歴へ追加
        /// </summary>
        /// <param name="isSaveHistory"></param>
        /// <returns></returns>
        private async Task AddHistory(bool isSaveHistory, CancellationToken cancelToken)
        {
            // Saved images go either to history or to temporary storage. Only the history path
            // supplies a retry callback, so storage-full errors are retried only there.
            if (isSaveHistory)
            {
                await this.RenderImageAsync(
                    (stream, token) =>
                    {
                        PrintHistoryService.Instance.AddHistoryImage(stream);
                    },
                    (restCount) =>
                    {
                        // ストレージフル
                        PrintHistoryService.Instance.RemoveOld(restCount);
                    }, false, cancelToken);
            }
            else
            {
                await this.RenderImageAsync((stream, token) =>
                {
                    PrintHistoryService.Instance.AddTmpImage(stream);
                }, null, false, cancelToken);
            }
        }

        /// <summary>
        /// 送信する写真を生成
        /// </summary>
        /// <param name="isSaveHistory"></param>
        /// <returns></returns>
        private List<HistoryImage> SetSendImages(bool isSaveHistory, CancellationToken cancelToken)
        {
            List<HistoryImage> historyImages = new List<HistoryImage>(0);
            IEnumerable<HistoryImage> list = null;

            // The list is indexed by page number, so it must hold at least PageCount entries in
            // those positions.
            if (isSaveHistory)
            {
                list = PrintHistoryService.Instance.HistoryImageList;
            }
            else
            {
                list = PrintHistoryService.Instance.EnumTmpImages();
            }
            // An empty source returns null, and ExecutePrintCommand turns that into an error.
            if (!list.Any())
            {
                return null;
            }
            // Collects pages from the last one down to start. For example, with 25 pages and a
            // limit of 20: start is 5 and max is 24, so indices 24 down to 5 are sent, which is 20
            // images in reverse order. With 3 pages, indices 2, 1 and 0 are sent.
            int start = this.IsOverPageForPrint ? this.PageCount - this.MaxPrintPage : 0;
            int max = this.PageCount - 1;
            for (int index = max; index >= start; --index)
            {
                // Cancel is checked once per page, so a cancel from the dialog stops the
                // collection partway through.
                cancelToken.ThrowIfCancellationRequested();
                historyImages.Add(list?.ToList()[index]);
            }
            return historyImages;
        }

        /// <summary>
        /// 写真アプリへ保存
        /// </summary>
        /// <returns></returns>
        private async Task SavePhotoLibraryCommand()
        {
            {
                // Unlike printing, saving does not check the page limit, so every page is
                // exported.
                bool isContinue = await this.CheckLayoutHasBlank();
                if (!isContinue)
                {
                    return;
                }
            }
            if (!await UIUtils.AccessPhotoLibraryAndStorageAsync())
            {
                return;
            }

            await ExceptionUtils.CatchAsync(
                async () =>
                {
                    // 処理中ダイアログ
                    CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
                    ((App)Application.Current).BeginIgnoringOpenFile();
                    NavigationService.Instance.ShowProgressDialog(
                        LocalizeStrings.ms_Export_Processing,
                        () => cancelTokenSource.Cancel());
                    
                    var photoProvider = DependencyService.Get<ILocalPhotoProvider>();
                    // Each page is rendered at paper size and passed straight to the platform
                    // exporter. No retry callback is given, so the first IOException ends the
                    // export.
                    await this.RenderImageAsync(
                        (stream, token) => photoProvider.ExportLayoutImage(stream, token),
                        null, true, cancelTokenSource.Token);

                    // If the user cancels after the last page has been exported, the completion
                    // alert is skipped and the cancel path runs instead.
                    cancelTokenSource.Token.ThrowIfCancellationRequested();
                    NavigationService.Instance.DissmissProgressDialog();
                    await NavigationService.Instance.DisplayAlertAsync(LocalizeStrings.ms_Export_Complete, LocalizeStrings.gl_OK);
                },
                async (type, e) =>
                {
                    // Unlike the print path, this handler does not clear temporary images, because
                    // exporting never stores any.
                    NavigationService.Instance.DissmissProgressDialog();
                    if (type != ExceptionType.Cancel)
                    {
                        if (type == ExceptionType.FileIO)
                        {
                            await NavigationService.Instance.DisplayAlertAsync(LocalizeStrings.ms_Not_Enough_Space, LocalizeStrings.gl_OK);
                        }
                        else
                        {
                            await NavigationService.Instance.DisplayAlertAsync(
                                LocalizeStrings.ms_Unknown_Error,
                                LocalizeStrings.gl_OK);
                        }
                    }
                }, () =>
                {
                    ((App)Application.Current).EndIgnoringOpenFile();
                });
        }

        private void SetSettingAttribute(PrintSettingItem attributeItem)
        {
            // Marks only the tapped attribute item as selected in the toolbar.
            CangeSelectSettingItem(AttributeItems, attributeItem);

            // ValueItemを構築
            this._selectAttribute = CoreUtils.EnumParse<AttributeKey>(attributeItem.SettingName);
           UpdateValueItem();
        }

        private void SetSettingValue(PrintSettingItem valueItem)
        {
            CangeSelectSettingItem(ValueItems, valueItem);
            // The settings are updated before the re-render, so the new renderer uses the new
            // value.
            SetPtrintSetting(valueItem);

            bool updatePageNumber = false;
            // Only a layout type change returns the view to page one. Other settings keep the
            // current position while the renderer is rebuilt.
            if(_selectAttribute == AttributeKey.LayoutType)
            {
                updatePageNumber = true;
            }
            this.UpdatePreview(true, updatePageNumber, false);
        }

        private void CangeSelectSettingItem(IEnumerable<PrintSettingItem> items, PrintSettingItem selectItem)
        {
            // Exactly one item ends up selected when selectItem is in the list. PrintSettingItem
            // does not override ==, so the comparison checks for the same instance. An item that
            // is not in the list leaves every item deselected.
            foreach (var item in items)
            {
                if (item == selectItem)
                {
                    item.IsSelect = true;
                }
                else
                {
                    item.IsSelect = false;
                }
            }
        }

        private void SetPtrintSetting(PrintSettingItem valueItem)
        {
            // Turning Borderless to False forces the Crop fitting method, turns trimming on and
            // disables the trimming toggle. Turning it to True enables the toggle again. Any other
            // Borderless value, or any other attribute, leaves these flags unchanged.
            if(_selectAttribute == AttributeKey.Borderless)
            {
                if (valueItem.SettingName == Borderless.False.ToString())
                {
                    // FittingMethod.Inside -> Crop
                    this.SetPrintSettingValue(AttributeKey.FittingMethod, FittingMethod.Crop.ToString());
                    IsTrimming = true;

                    IsEnableTrimming = false;
                }
                else
                {
                    IsEnableTrimming = true;
                }
            }

            // This write happens on every call, after any forced FittingMethod change, so the
            // chosen value is always stored under the attribute selected last.
            this.SetPrintSettingValue(this._selectAttribute, valueItem.SettingName);
        }

        private void SwichTrimmingCommand()
        {
            // Each toggle writes the matching fitting method to both the settings and the
            // preferences. Crop and Inside are the only two values it writes.
            IsTrimming = !IsTrimming;
            if (IsTrimming)
            {
                this.SetPrintSettingValue(AttributeKey.FittingMethod, FittingMethod.Crop.ToString());
            }
            else
            {
                this.SetPrintSettingValue(AttributeKey.FittingMethod, FittingMethod.Inside.ToString());
            }

            // A new renderer is needed because the fitting method lives in the settings
            // attributes. The page position and the cache keys are kept.
            this.UpdatePreview(true, false, false);
        }

        #endregion ViewBinding

        #region UpdatePreview

        private void CreateSettingAttributeItems()
        {
            // 既にアイテムができている場合は構築しない
            if ((AttributeItems == null) || (AttributeItems.Count <= 0))
            {
                UIUtils.RemoveAll(AttributeItems);

                // The attributes to offer come from the string list stored under LayoutCategory.
                // Each one is first given a value, either the stored preference if it is still
                // allowed or the setting's current value, and is then offered in the toolbar only
                // if it has at least two choices.
                foreach (var attributeName in _settings.GetStringValueList(AttributeKey.LayoutCategory))
                {
                    var attributeKey = CoreUtils.EnumParse<AttributeKey>(attributeName);
                    var values = this._settings.GetStringValueList(attributeKey);
                    var preferenceValue = this.GetPreferenceValue(attributeKey);
                    // A stored preference that is no longer among the allowed values is ignored.
                    // For example, a stored value missing from the current values list falls back
                    // to the settings' own current value.
                    if(!values.Contains(preferenceValue))
                    {
                        preferenceValue = this._settings.GetValue(attributeKey);
                    }

                    // 前回の設定値確認
                    SetPrintSettingValue(attributeKey, preferenceValue);

                    // 設定値が２つ未満は、選べないため除外
                    if (values.Count() < 2)
                    {
                        continue;
                    }

                    string imageName = "";
                    string hightlightImageName = "";
                    string selectedImageName = "";
                    string settingTitle = "";
                    string automationID="";
                    // Each known attribute gets its toolbar images, title and automation ID. An
                    // attribute with no image name, such as FittingMethod or an unlisted key, is
                    // not added to the toolbar.
                    switch (attributeKey)
                    {
                        case AttributeKey.LayoutType:
                            imageName = "ic_preview_settingitem_layout_nml.png";
                            hightlightImageName = "ic_preview_settingitem_layout_dwn.png";
                            selectedImageName = "ic_preview_settingitem_layout_active.png";
                            settingTitle = LocalizeStrings.gl_Setting_Layout;
                            automationID = AutomationID.ctl_preview_setting_lauout;

                            break;
                        case AttributeKey.PaperType:
                            imageName = "ic_preview_settingitem_papersize_nml.png";
                            hightlightImageName = "ic_preview_settingitem_papersize_dwn.png";
                            selectedImageName = "ic_preview_settingitem_papersize_active.png";
                            settingTitle = LocalizeStrings.gl_Setting_Paper;
                            automationID = AutomationID.ctl_preview_setting_paper;
                            break;
                        case AttributeKey.Borderless:
                            // Shuffle offers no border choice, and FillDots is offered only
                            // for the Seal category. Both skips come after the value
                            // has been applied.
                            if (this._settings.Category == LayoutCategory.Shuffle)
                            {
                                continue;
                            }
                            imageName = "ic_preview_settingitem_border_nml.png";
                            hightlightImageName = "ic_preview_settingitem_border_dwn.png";
                            selectedImageName = "ic_preview_settingitem_border_active.png";
                            settingTitle = LocalizeStrings.gl_Setting_Border;
                            automationID = AutomationID.ctl_preview_setting_border;
                            break;
                        case AttributeKey.LayoutOrientation:
                            imageName = "ic_preview_settingitem_orientation_nml.png";
                            hightlightImageName = "ic_preview_settingitem_orientation_dwn.png";
                            selectedImageName = "ic_preview_settingitem_orientation_active.png";
                            settingTitle = LocalizeStrings.gl_Setting_Orientation;
                            automationID = AutomationID.ctl_preview_setting_orientation;
                            break;
                        case AttributeKey.BorderColor:
                            imageName = "ic_preview_settingitem_bgcolor_nml.png";
                            hightlightImageName = "ic_preview_settingitem_bgcolor_dwn.png";
                            selectedImageName = "ic_preview_settingitem_bgcolor_active.png";
                            settingTitle = LocalizeStrings.gl_Setting_Background;
                            automationID = AutomationID.ctl_preview_setting_background;
                            break;
                        case AttributeKey.FillDots:
                            if (this._settings.Category != LayoutCategory.Seal)
                            {
                                continue;
                            }
                            imageName = "ic_preview_settingitem_dots_nml.png";
                            hightlightImageName = "ic_preview_settingitem_dots_dwn.png";
                            selectedImageName = "ic_preview_settingitem_dots_active.png";
                            settingTitle = LocalizeStrings.gl_Setting_Dot;
                            automationID = AutomationID.ctl_preview_setting_dot;
                            break;
                        case AttributeKey.FittingMethod:
                            var fittingMethod = this._settings.GetValue<FittingMethod>(AttributeKey.FittingMethod);
                            // FittingMethod has no toolbar button; its stored value only sets the
                            // initial state of the trimming toggle.
                            IsTrimming = fittingMethod == FittingMethod.Crop;
                            break;
                        default:
                            break;
                    }
                    if (!string.IsNullOrEmpty(imageName))
                    {
                        AttributeItems.Add(new PrintSettingItem()
                        {
                            SettingName = attributeName,
                            SettingTitle = settingTitle,
                            ImageName = imageName,
                            HighlightImageName = hightlightImageName,
                            SelectedImageName = selectedImageName,
                            IsSelect = false,
                            AutomationId = automationID,
                        });
                    }
                }

                // Selecting the first item also builds ValueItems for that attribute through
                // SetSettingAttribute. At least one attribute must have two or more values,
                // otherwise indexing [0] throws.
                this.SelectedAttributeItem = this.AttributeItems[0];
            }

            // This runs on every appearance. Borderless True enables trimming and False disables
            // it. None keeps the category-based value set in OnAppearing.
            var borderless = this._settings.GetValue<Borderless>(AttributeKey.Borderless);
            if(borderless != Borderless.None)
            {
                IsEnableTrimming = borderless == Borderless.True;
            }
        }

        private void UpdateValueItem()
        {
            // FittingMethod and unlisted attributes leave ValueItems unchanged; the list is not
            // cleared for them.
            switch (this._selectAttribute)
            {
                case AttributeKey.LayoutType:
                    this.CreateLayoutTypeValueItems();
                    break;
                case AttributeKey.PaperType:
                    this.CreatePaperTypeValueItems();
                    break;
                case AttributeKey.Borderless:
                    this.CreateBorderlessItems();
                    break;
                case AttributeKey.BorderColor:
                    this.CreateBorderColorItems();
                    break;
                case AttributeKey.LayoutOrientation:
                    this.CreateLayoutOrientationItems();
                    break;
                case AttributeKey.FillDots:
                    this.CreateFillDotsItems();
                    break;
                case AttributeKey.FittingMethod:
                    break;
                default:
                    break;
            }
        }

        private void CreateLayoutTypeValueItems()
        {
            // The list is cleared and rebuilt with one item per allowed layout type. The item
            // whose type matches the current setting starts selected. A layout type with no case
            // here is still added, but with empty images and title.
            UIUtils.RemoveAll(ValueItems);

            var values = this._settings.GetStringValueList(AttributeKey.LayoutType);
            var currentValue = this._settings.GetValue<LayoutType>(AttributeKey.LayoutType);

            foreach (var value in values)
            {
                var layoutType = CoreUtils.EnumParse<LayoutType>(value);

                string imageName = "";
                string hightlightImageName = "";
                string settingTitle = "";
                bool isSelect = false;
                string automationID = "";
                switch (layoutType)
                {
                    case LayoutType.Nup_2:
                        imageName = "ic_preview_setting_layout_2up_nml.png";
                        hightlightImageName = "ic_preview_setting_layout_2up_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Layout_Nup_2up;
                        automationID = AutomationID.ctl_preview_setting_lauout_nup_2;
                        break;
                    case LayoutType.Nup_4:
                        imageName = "ic_preview_setting_layout_4up_nml.png";
                        hightlightImageName = "ic_preview_setting_layout_4up_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Layout_Nup_4up;
                        automationID = AutomationID.ctl_preview_setting_lauout_nup_4;
                        break;
                    case LayoutType.Nup_8:
                        imageName = "ic_preview_setting_layout_8up_nml.png";
                        hightlightImageName = "ic_preview_setting_layout_8up_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Layout_Nup_8up;
                        automationID = AutomationID.ctl_preview_setting_lauout_nup_8;
                        break;
                    case LayoutType.Shuffle_8:
                        imageName = "ic_preview_setting_layout_shuffle8_nml.png";
                        hightlightImageName = "ic_preview_setting_layout_shuffle8_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Layout_Shuffle_8;
                        automationID = AutomationID.ctl_preview_setting_layout_shuffle_8;
                        break;
                    case LayoutType.Shuffle_20:
                        imageName = "ic_preview_setting_layout_shuffle20_nml.png";
                        hightlightImageName = "ic_preview_setting_layout_shuffle20_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Layout_Shuffle_20;
                        automationID = AutomationID.ctl_preview_setting_layout_shuffle_20;
                        break;
                    case LayoutType.Combination_4x3:
                        imageName = "ic_preview_setting_layout_combi4x3_nml.png";
                        hightlightImageName = "ic_preview_setting_layout_combi4x3_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Layout_Combination_4x3;
                        automationID = AutomationID.ctl_preview_setting_lauout_combi_4x3;
                        break;
                    case LayoutType.Combination_4x4:
                        imageName = "ic_preview_setting_layout_combi4x4_nml.png";
                        hightlightImageName = "ic_preview_setting_layout_combi4x4_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Layout_Combination_4x4;
                        automationID = AutomationID.ctl_preview_setting_layout_combi_4x4;
                        break;
                    case LayoutType.Seal_Square:
                        imageName = "ic_preview_setting_layout_sealsquare_nml.png";
                        hightlightImageName = "ic_preview_setting_layout_sealsquare_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Layout_Seal_Square;
                        automationID = AutomationID.ctl_preview_setting_lauout_seal_square;
                        break;
                    case LayoutType.Seal_Mini:
                        imageName = "ic_preview_setting_layout_sealmini_nml.png";
                        hightlightImageName = "ic_preview_setting_layout_sealmini_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Layout_Seal_Petit;
                        automationID = AutomationID.ctl_preview_setting_lauout_seal_petit;
                        break;
                }

                // 選択値と合致するか
                if (layoutType == currentValue)
                {
                    isSelect = true;
                }

                ValueItems.Add(new PrintSettingItem()
                {
                    SettingName = value,
                    SettingTitle = settingTitle,
                    ImageName = imageName,
                    HighlightImageName = hightlightImageName,
                    IsSelect = isSelect,
                    AutomationId = automationID,
                });
            }
        }

        private void CreatePaperTypeValueItems()
        {
            // Same pattern as for layout types, for the allowed paper types. The preselected item
            // comes from the current PaperType value.
            UIUtils.RemoveAll(ValueItems);

            var values = this._settings.GetStringValueList(AttributeKey.PaperType);
            var currentValue = this._settings.GetValue<PaperType>(AttributeKey.PaperType);

            foreach (var value in values)
            {
                var paperType = CoreUtils.EnumParse<PaperType>(value);

                string imageName = "";
                string hightlightImageName = "";
                string settingTitle = "";
                bool isSelect = false;
                string automationID = "";

                switch (paperType)
                {
                    case PaperType.P:
                        imageName = "ic_preview_setting_papersize_postcard_nml.png";
                        hightlightImageName = "ic_preview_setting_papersize_postcard_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Paper_P;
                        automationID = AutomationID.ctl_preview_setting_paper_p;
                        break;
                    case PaperType.L:
                        imageName = "ic_preview_setting_papersize_l_nml.png";
                        hightlightImageName = "ic_preview_setting_papersize_l_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Paper_L;
                        automationID = AutomationID.ctl_preview_setting_paper_l;
                        break;
                    case PaperType.C:
                        imageName = "ic_preview_setting_papersize_card_nml.png";
                        hightlightImageName = "ic_preview_setting_papersize_card_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Paper_C;
                        automationID = AutomationID.ctl_preview_setting_paper_c;
                        break;
                }

                // 選択値と合致するか
                if (paperType == currentValue)
                {
                    isSelect = true;
                }

                ValueItems.Add(new PrintSettingItem()
                {
                    SettingName = value,
                    SettingTitle = settingTitle,
                    ImageName = imageName,
                    HighlightImageName = hightlightImageName,
                    IsSelect = isSelect,
                    AutomationId = automationID,
                });
            }
        }

        private void CreateBorderlessItems()
        {
            // Borderless offers True and False buttons. The preselected item is the one matching
            // the current setting. A value outside these two is added with empty images and title.
            UIUtils.RemoveAll(ValueItems);

            var values = this._settings.GetStringValueList(AttributeKey.Borderless);
            var currentValue = this._settings.GetValue<Borderless>(AttributeKey.Borderless);

            foreach (var value in values)
            {
                var borderless = CoreUtils.EnumParse<Borderless>(value);

                string imageName = "";
                string hightlightImageName = "";
                string settingTitle = "";
                bool isSelect = false;
                string automationID = "";

                switch (borderless)
                {
                    case Borderless.True:
                        imageName = "ic_preview_setting_border_true_nml.png";
                        hightlightImageName = "ic_preview_setting_border_true_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Border_On;
                        automationID = AutomationID.ctl_preview_setting_border_on;
                        break;
                    case Borderless.False:
                        imageName = "ic_preview_setting_border_false_nml.png";
                        hightlightImageName = "ic_preview_setting_border_false_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Border_Off;
                        automationID = AutomationID.ctl_preview_setting_border_off;
                        break;
                }

                // 選択値と合致するか
                if (borderless == currentValue)
                {
                    isSelect = true;
                }

                ValueItems.Add(new PrintSettingItem()
                {
                    SettingName = value,
                    SettingTitle = settingTitle,
                    ImageName = imageName,
                    HighlightImageName = hightlightImageName,
                    IsSelect = isSelect,
                    AutomationId = automationID,
                });
            }
        }

        private void CreateBorderColorItems()
        {
            // Builds the background color choices, White and Black. automationID is declared
            // outside the loop, so it keeps its value from one item to the next.
            UIUtils.RemoveAll(ValueItems);

            var values = this._settings.GetStringValueList(AttributeKey.BorderColor);
            var currentValue = this._settings.GetValue<BorderColor>(AttributeKey.BorderColor);

            string automationID="";

            foreach (var value in values)
            {
                var borderColor = CoreUtils.EnumParse<BorderColor>(value);

                string imageName = "";
                string hightlightImageName = "";
                string settingTitle = "";
                bool isSelect = false;

                switch (borderColor)
                {
                    case BorderColor.White:
                        imageName = "ic_preview_setting_bgcolor_white_nml.png";
                        hightlightImageName = "ic_preview_setting_bgcolor_white_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Background_White;
                        automationID = AutomationID.ctl_preview_setting_background_white;
                        break;
                    case BorderColor.Black:
                        imageName = "ic_preview_setting_bgcolor_black_nml.png";
                        hightlightImageName = "ic_preview_setting_bgcolor_black_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Background_Black;
                        automationID = AutomationID.ctl_preview_setting_background_black;
                        break;
                }

                // 選択値と合致するか
                if (borderColor == currentValue)
                {
                    isSelect = true;
                }

                ValueItems.Add(new PrintSettingItem()
                {
                    SettingName = value,
                    SettingTitle = settingTitle,
                    ImageName = imageName,
                    HighlightImageName = hightlightImageName,
                    IsSelect = isSelect,
                    AutomationId = automationID,
                });
            }
        }

        private void CreateLayoutOrientationItems()
        {
            // Builds the Portrait and Landscape choices and preselects the current orientation.
            UIUtils.RemoveAll(ValueItems);

            var values = this._settings.GetStringValueList(AttributeKey.LayoutOrientation);
            var currentValue = this._settings.GetValue<LayoutOrientation>(AttributeKey.LayoutOrientation);

            foreach (var value in values)
            {
                var layoutOrientation = CoreUtils.EnumParse<LayoutOrientation>(value);

                string imageName = "";
                string hightlightImageName = "";
                string settingTitle = "";
                bool isSelect = false;
                string automationID = "";

                switch (layoutOrientation)
                {
                    case LayoutOrientation.Portrait:
                        imageName = "ic_preview_setting_orientation_port_nml.png";
                        hightlightImageName = "ic_preview_setting_orientation_port_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Orientation_Portrait;
                        automationID = AutomationID.ctl_preview_setting_orientation_port;
                        break;
                    case LayoutOrientation.Landscape:
                        imageName = "ic_preview_setting_orientation_land_nml.png";
                        hightlightImageName = "ic_preview_setting_orientation_land_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Orientation_Landscape;
                        automationID = AutomationID.ctl_preview_setting_orientation_land;
                        break;
                }

                // 選択値と合致するか
                if (layoutOrientation == currentValue)
                {
                    isSelect = true;
                }

                ValueItems.Add(new PrintSettingItem()
                {
                    SettingName = value,
                    SettingTitle = settingTitle,
                    ImageName = imageName,
                    HighlightImageName = hightlightImageName,
                    IsSelect = isSelect,
                    AutomationId = automationID,
                });
            }
        }

        private void CreateFillDotsItems()
        {
            // Builds the dot-fill choices. The toolbar only offers this attribute for the Seal
            // category.
            UIUtils.RemoveAll(ValueItems);

            var values = this._settings.GetStringValueList(AttributeKey.FillDots);
            var currentValue = this._settings.GetValue<FillDots>(AttributeKey.FillDots);


            foreach (var value in values)
            {
                var fillDots = CoreUtils.EnumParse<FillDots>(value);

                string imageName = "";
                string hightlightImageName = "";
                string settingTitle = "";
                bool isSelect = false;
                string automationID = "";

                switch (fillDots)
                {
                    case FillDots.True:
                        imageName = "ic_preview_setting_dots_true_nml.png";
                        hightlightImageName = "ic_preview_setting_dots_true_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Dot_On;
                        automationID = AutomationID.ctl_preview_setting_dot_on;
                        break;
                    case FillDots.False:
                        imageName = "ic_preview_setting_dots_false_nml.png";
                        hightlightImageName = "ic_preview_setting_dots_false_dwn.png";
                        settingTitle = LocalizeStrings.gl_Setting_Dot_Off;
                        automationID = AutomationID.ctl_preview_setting_dot_off;
                        break;
                }

                // 選択値と合致するか
                if (fillDots == currentValue)
                {
                    isSelect = true;
                }

                ValueItems.Add(new PrintSettingItem()
                {
                    SettingName = value,
                    SettingTitle = settingTitle,
                    ImageName = imageName,
                    HighlightImageName = hightlightImageName,
                    IsSelect = isSelect,
                    AutomationId = automationID,
                });
            }
        }

        #endregion UpdatePreview

        #region Utility

        private string GetPreferenceKey(AttributeKey key)
        {
            // Only attributes listed in CategoryPreferenceAttribute get the category name
            // appended. For example, LayoutType with the Seal category is stored as
            // "LayoutTypeSeal", while PaperType is stored as plain "PaperType".
            string keyString = key.ToString();
            foreach (var attribute in CategoryPreferenceAttribute)
            {
                if (keyString == attribute)
                {
                    keyString += this._settings.Category.ToString();
                    break;
                }
            }
            return keyString;
        }

        /// <summary>
        /// 設定値を保存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void SetPreferenceValue(AttributeKey key, string value)
        {
            // The LayoutCategory list describes which settings exist and is never persisted.
            if (key != AttributeKey.LayoutCategory)
            {
                // The value is stored as a string under the key built by GetPreferenceKey, so the
                // same key is used when it is read back.
                string attributeKeyString = this.GetPreferenceKey(key);
                var preference = DependencyService.Get<IPreference>();
                preference.SetString(attributeKeyString, value);
            }
        }

        /// <summary>
        /// 保存している設定値を取得
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetPreferenceValue(AttributeKey key)
        {
            string attributeKeyString = this.GetPreferenceKey(key);
            var preference = DependencyService.Get<IPreference>();
            // When nothing has been stored, the settings' current value is returned, so the first
            // visit simply keeps the defaults.
            return preference.GetString(attributeKeyString, this._settings.GetValue(key));
        }

        private void SetPrintSettingValue(AttributeKey key, string value)
        {
            // Both writes are needed: the settings drive this preview and the output, and the
            // preference restores the choice through CreateSettingAttributeItems the next time.
            this._settings.SetStringValue(key, value);
            this.SetPreferenceValue(key, value);
        }

        #endregion Utility
    }

    /// <summary>
    /// One preview page. The image source renders lazily, and after the image loads the shadow size
    /// is worked out from the loaded image and the static preview area.
    /// </summary>
    public class LayoutPreviewItem : BindableBase
    {
		/// <summary>
		/// Set once when UpdatePreview builds the item and never changed afterwards, so it raises
		/// no change notification.
		/// </summary>
		public ImageSource PreviewSource { get; set; }
        private double _shadowWidth;
        public double ShadowWidth { get => _shadowWidth; set => SetProperty(ref _shadowWidth, value); }
        private double _shadowHeight;
        public double ShadowHeight { get => _shadowHeight; set => SetProperty(ref _shadowHeight, value); }
        DelegateCommand<CachedImageEvents.SuccessEventArgs> _loadSuccess;
        public DelegateCommand<CachedImageEvents.SuccessEventArgs> LoadSuccess
        {
            get
            {
                // Unlike the view model's commands, this builds a new command on every read
                // instead of caching one.
                _loadSuccess = new DelegateCommand<CachedImageEvents.SuccessEventArgs>((result) => LoadSuccessCommand(result));
                return _loadSuccess;
            }
        }
        private void LoadSuccessCommand(CachedImageEvents.SuccessEventArgs result)
        {
            // iOS leaves the shadow size as it is. On other platforms, an image with a zero size
            // sets the shadow to zero.
            if (Device.RuntimePlatform == Device.iOS) return;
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
            // The comparison truncates the width, so a width of 300.7 against an area of 300
            // still counts as filling the width.
            if (contentAreaWidth == (int)width)
            {
                double ratio = height / width;
                if (0 < aspectRate)
                {
                    // Worked through for 300 x 200 in a 300-wide area: the ratio is 0.667, 25 x
                    // 0.667 = 16.67, which floors to 16, so the height becomes 200 + 9 - 1 = 208.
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
                    // Worked through for 200 x 300 when the area width is not 200: the ratio is
                    // 0.667, 25 x 0.667 = 16.67, which rounds up to 17, so the width becomes 200 -
                    // (17 - 25) - 1 = 207.
                    var restWidth = System.Math.Ceiling(expand * ratio);
                    width = width - (restWidth - expand) - pixelFix;
                }
                else
                {
                    var restWidth = System.Math.Floor(expand * ratio);
                    width = width + (expand - restWidth) - pixelFix;
                }
            }
            // Both values go through SetProperty, so the bound shadow resizes after each
            // successful load.
            ShadowHeight = height;
            ShadowWidth = width;
        }
    }

    /// <summary>
    /// Bindable state for one toolbar attribute button or one value button. SettingName holds the
    /// enum name string that is parsed back with EnumParse when the button is chosen. IsSelect is
    /// set on all items together by CangeSelectSettingItem. Only attribute items get a
    /// SelectedImageName.
    /// </summary>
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
