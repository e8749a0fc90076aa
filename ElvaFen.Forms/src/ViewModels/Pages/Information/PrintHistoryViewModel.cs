using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ElvaFen.Forms.Common;
using ElvaFen.Forms.Common.Binding;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Models.ApplicationLink;
using ElvaFen.Forms.Models.FileAccess;
using ElvaFen.Forms.Models.PrintHistory;
using ElvaFen.Forms.Resources.Localize;
using ElvaFen.Forms.ViewModels.Pages.Base;
using ElvaFen.Models.Common;
using ElvaFen.Models.Layout;
using ElvaFen.Models.Log;
using ElvaFen.Models.PrintCapabilities;
using Xamarin.Forms;

namespace ElvaFen.Forms.ViewModels.Pages.Information
{
    /// <summary>
    /// Lists stored print history, shows one entry in a preview overlay and passes it to the
    /// companion printing app for reprinting.
    /// </summary>
    public class PrintHistoryViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Exposed as constants so views can bind or listen by name without string literals.
        /// </summary>
        public const string HistoryImagesPropertyName = nameof(HistoryImages);
        public const string IsDisplayNoHistoryLabelPropertyName = nameof(IsDisplayNoHistoryLabel);

        /// <summary>
        /// Starts as an empty list rather than null so bindings and OnSingleTappedItem never see
        /// null before the first load.
        /// </summary>
        private IEnumerable<HistoryImage> _historyImages = new List<HistoryImage>();
        private bool _isDisplayNoHistoryLabel;
        private AsyncTaskUtils<IEnumerable<HistoryImage>> _taskUtils;

        private GridPreviewInfo _previewInfo;

        #region Commands

        /// <summary>
        /// The command to execute when tap item in "HistoryImages".
        /// </summary>
        private ICommand _singleTappedItemCommand;

        /// <summary>
        /// The command to execute when previews closing request invoked.
        /// </summary>
        private ICommand _previewCancelCommand;

        /// <summary>
        /// The command to execute when preview's button tapped.
        /// </summary>
        private ICommand _previewActionCommand;

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Get or set list of the "HistoryImage" to display.
        /// </summary>
        public IEnumerable<HistoryImage> HistoryImages
        {
            get => _historyImages;

            set
            {
                SetProperty(ref _historyImages, value, HistoryImagesPropertyName);
            }
        }

        /// <summary>
        /// Get or set whether display label that show no history images.
        /// </summary>
        public bool IsDisplayNoHistoryLabel
        {
            get => _isDisplayNoHistoryLabel;

            set => SetProperty(ref _isDisplayNoHistoryLabel, value, IsDisplayNoHistoryLabelPropertyName);
        }

        /// <summary>
        /// Get the "PreviewInfo".
        /// </summary>
        public GridPreviewInfo PreviewInfo
        {
            get => _previewInfo;

            set => SetProperty(ref _previewInfo, value);
        }

        #region Commands

        /// <summary>
        /// Get the command to execute when tap item in "HistoryImages".
        /// </summary>
        public ICommand SingleTappedItemCommand
        {
            get
            {
                _singleTappedItemCommand = _singleTappedItemCommand ?? new DelegateCommand<int>(OnSingleTappedItem);
                return _singleTappedItemCommand;
            }
        }

        /// <summary>
        /// Get the command to execute when "previewArea" display, even though tap the area is no effect.
        /// </summary>
        public ICommand PreviewViewTappedCommand { get; } = new DelegateCommand(() => { });

        /// <summary>
        /// Get the command to execute when preview's "CancelButton" tapped.
        /// </summary>
        public ICommand PreviewCancelCommand
        {
            get
            {
                _previewCancelCommand = _previewCancelCommand ?? new DelegateCommand(OnPreviewCancelTapped);
                return _previewCancelCommand;
            }
        }

        /// <summary>
        /// Get the command to execute when preview's button tapped.
        /// </summary>
        public ICommand PreviewActionCommand
        {
            get
            {
                _previewActionCommand = _previewActionCommand ?? new DelegateCommand<IBaseImage>(OnPreviewActionTapped);
                return _previewActionCommand;
            }
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Construcotr.
        /// </summary>
        public PrintHistoryViewModel()
        {
            Title = LocalizeStrings.gl_PrintHistory_Title;

            _taskUtils = new AsyncTaskUtils<IEnumerable<HistoryImage>>();
        }

        #endregion

        #region LifeCycle Methods

        /// <summary>
        /// Callback that execute when the Page is displayed at the first time.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();

            // The same load runs on resume; the returned list replaces HistoryImages only after
            // the task completes, while the empty label flag is set inside the task.
            try
            {
                HistoryImages = await _taskUtils.RunTaskAsync(cancelToken =>
                {
                    var images = PrintHistoryService.Instance.EnumHistoryImages(cancelToken);

                    // Any() enumerates once and ToList() enumerates again, so the service's
                    // enumeration is walked twice.
                    IsDisplayNoHistoryLabel = !images.Any();

                    // Materialised so that later ElementAt calls index a fixed list instead of
                    // re-running the enumeration.
                    return images.ToList();
                });
            }
            catch (OperationCanceledException)
            {
                // A load cancelled by OnSleep or OnDisappearing keeps the list as it was; OnResume loads it again.
            }
        }

        /// <summary>
        /// Callback that execute when the Page is closed.
        /// </summary>
        public override void OnDisappearing()
        {
            // Stops a load still in progress so it does not keep scanning after the page leaves.
            _taskUtils.CancelTask();

            base.OnDisappearing();
        }

        /// <summary>
        /// Callback that execute when the Page pops.
        /// </summary>
        public override void OnBack()
        {
            // If display preview, not perform.
            if (PreviewInfo != null)
            {
                // While a preview is shown, the back button does not pop the page; the preview
                // must be closed first.
                return;
            }

            base.OnBack();
        }

        /// <summary>
        /// Returning true consumes the hardware back press; false lets the default handling pop the
        /// page.
        /// </summary>
        public override bool? OnBackButtonPressed()
        {

            // If creating preview, not perform.
            if (IsPreviewCreating)
            {
                // Swallows the back press while a preview is being built so the page cannot leave
                // mid-operation.
                return true;
            }

            if (PreviewInfo != null)
            {
                // The first back press closes the preview; only a second one leaves the page.
                PreviewInfo = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Callback that execute when the application becomes sleep state.
        /// </summary>
        public override void OnSleep()
        {
            // Cancels the load on sleep; OnResume starts a new one.
            _taskUtils.CancelTask();

            base.OnSleep();
        }

        /// <summary>
        /// Callback that execute when the app restart.
        /// </summary>
        public override async void OnResume()
        {
            base.OnResume();
            // Execute callback method.
            try
            {
                HistoryImages = await _taskUtils.RunTaskAsync(cancelToken =>
                {
                    var images = PrintHistoryService.Instance.EnumHistoryImages(cancelToken);

                    IsDisplayNoHistoryLabel = !images.Any();

                    return images.ToList();
                });
            }
            catch (OperationCanceledException)
            {
                // A load cancelled by OnSleep or OnDisappearing keeps the list as it was; OnResume loads it again.
            }
        }

        #endregion

        #region Commands Methods

        /// <summary>
        /// Handling single item operation.
        /// </summary>
        /// <param name="position">index of item loacation</param>
        private void OnSingleTappedItem(int position)
        {
            // position indexes HistoryImages as loaded; an index outside the list throws.
            var previewImg = HistoryImages.ElementAt(position);

            // 画像・JSONどちらか、存在しなかったら表示しない
            if (previewImg == null)
            {
                return;
            }
            // An entry is previewed only when both the image and its JSON attributes file exist,
            // since reprinting needs the JSON to find the paper type.
            if (FileEx.Exists(previewImg.Path) == false || FileEx.Exists(previewImg.JSONPath) == false)
            {
                return;
            }

            PreviewInfo = new GridPreviewInfo(previewImg, LocalizeStrings.gl_Close, LocalizeStrings.gl_PrintHistory_Print);
        }

        /// <summary>
        /// Execute when the preview's cancel button tapped.
        /// </summary>
        private void OnPreviewCancelTapped()
        {
            PreviewInfo = null;
        }

        public bool IsPreviewCreating { get; set; }

        /// <summary>
        /// Callback that execute when the preview's main button tapped.
        /// </summary>
        private async void OnPreviewActionTapped(IBaseImage item)
        {
            // Returns null when item is not a HistoryImage or its paper type is not handled, which
            // ends the tap with the unknown-error alert before any other dialog.
            var paperTypeString = GetPaperTypeString(item as HistoryImage);
            if (paperTypeString == null)
            {
                await NavigationService.Instance.DisplayAlertAsync(LocalizeStrings.ms_Unknown_Error, LocalizeStrings.gl_OK);
                return;
            }
            await NavigationService.Instance.DisplayAlertAsync(
                    string.Format(paperTypeString, LocalizeStrings.ms_Confirm_Reprint_Paper),
                    LocalizeStrings.gl_OK);

            var linkManager = DependencyService.Get<IApplicationLinkManager>();
            // Stops before any work when the companion printing app cannot be opened.
            if (await ApplicationLink.CanOpenCPISAsync(linkManager) == false)
            {
                return;
            }

            await ExceptionUtils.CatchAsync(async () =>
            {
                var cancelTokenSource = new CancellationTokenSource();

                ((App)Application.Current).BeginIgnoringOpenFile();


                // Show Progress.
                NavigationService.Instance.ShowProgressDialog(
                    LocalizeStrings.ms_Preparing,
                    cancelTokenSource.Cancel);

                // The update runs off the UI thread; the continuation then takes the first entry
                // of HistoryImageList as the image to send.
                await Task.Run(() =>
                {
                    PrintHistoryService.Instance.UpdateHistoryImage(item as HistoryImage);
                }, cancelTokenSource.Token).ContinueWith(t =>
                {
                    // Rethrows the update's failure so ExceptionUtils can map it to the cancel,
                    // file IO or unknown alert.
                    if (t.IsFaulted)
                    {
                        throw t.Exception;
                    }
                    var historyImage = PrintHistoryService.Instance.HistoryImageList.First();

                    var images = new HistoryImage[] { historyImage };
                    if (images == null)
                    {
                        throw new Exception();
                    }
                    linkManager.OpenCPIS(images.ToArray(), cancelTokenSource.Token);

                });

                // Reached only on success; failures dismiss the dialog in the error handler
                // instead.
                NavigationService.Instance.DissmissProgressDialog();

            },
            async (type, e) =>
            {
                // Catch exceptions.
                NavigationService.Instance.DissmissProgressDialog();
                // The progress dialog's cancel action triggers the token source, and that outcome
                // ends without an alert.
                if (type == ExceptionType.Cancel)
                {
                    // Nothing to do. 
                }
                else if (type == ExceptionType.FileIO)
                {
                    await NavigationService.Instance.DisplayAlertAsync(
                        LocalizeStrings.ms_Not_Enough_Space,
                        LocalizeStrings.gl_OK);
                }
                else
                {
                    await NavigationService.Instance.DisplayAlertAsync(
                        LocalizeStrings.ms_Unknown_Error,
                        LocalizeStrings.gl_OK);
                }
            }, () =>
           {
               // Finally.
               // Dismiss preview.
               PreviewInfo = null;

               ((App)Application.Current).EndIgnoringOpenFile();


           });

        }

        /// <summary>
        /// Maps the paper type stored in the entry's JSON to the text shown in the reprint
        /// confirmation; returns null for a missing entry, a missing JSON file or an unhandled
        /// paper type.
        /// </summary>
        private string GetPaperTypeString(HistoryImage historyImage)
        {
            if (historyImage == null)
            {
                return null;
            }
            string ret = null;
            if (FileEx.Exists(historyImage.JSONPath))
            {
                var attributes = JSonUtils.DeserializeFromFile<PrintAttributes>(historyImage.JSONPath);
                switch (attributes.PaperType)
                {
                    case PaperType.P:
                        ret = LocalizeStrings.gl_Confirm_Reprint_Paper_P;
                        break;
                    case PaperType.L:
                        ret = LocalizeStrings.gl_Confirm_Reprint_Paper_L;
                        break;
                    case PaperType.C:
                        // Seal layouts on C paper get their own wording; any seal
                        // layout other than square or petit seal leaves the result null.
                        if (attributes.LayoutType.ToLayoutCategory() == LayoutCategory.Seal)
                        {
                            if (attributes.LayoutType == LayoutType.Seal_Square)
                            {
                                ret = LocalizeStrings.gl_Confirm_Reprint_Paper_C_Square;
                            }
                            else if (attributes.LayoutType == LayoutType.Seal_Mini)
                            {
                                ret = LocalizeStrings.gl_Confirm_Reprint_Paper_C_Petit_Seal;
                            }
                        }
                        else
                        {
                            ret = LocalizeStrings.gl_Confirm_Reprint_Paper_C;
                        }
                        break;
                    default:
                        break;
                }

            }
            return ret;
        }

        #endregion
    }
}
