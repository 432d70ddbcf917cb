/*
 * Shows a lesson's theory article in one of three views. Theory categories use the video player
 * when the article is a video and the web browser otherwise. The None category uses the flow
 * document. Every other category changes nothing. Activate makes one view visible and clears the
 * bound source of the hidden ones. Deactivate stops any visible video. The back button notifies
 * the server, clears the lesson item name, stops the video and hides the preview. The web and flow
 * views both block copying: the page's context menu and selection are disabled, and copy commands
 * are cancelled.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using NetExamClient.NetExamSrvClient;
using NetExamClient.Service;
using Shared;

namespace NetExamClient.Controls
{
    public partial class TheoryPreview
    {
        /// <summary>
        /// Address the web view shows. Activate sets it only for non-video theory and sets it to
        /// null in the other branches.
        /// </summary>
        public static readonly DependencyProperty DocUriProperty = DependencyProperty.Register(
            "DocUri",
            typeof(string),
            typeof(TheoryPreview));

        public string DocUri
        {
            get => (string)GetValue(DocUriProperty);
            set => SetValue(DocUriProperty, value);
        }

        /// <summary>
        /// Text for the flow document view. It is set only for the None category and cleared for
        /// both theory branches.
        /// </summary>
        public static readonly DependencyProperty StrDocFlowProperty = DependencyProperty.Register(
            "StrDocFlow",
            typeof(string),
            typeof(TheoryPreview));

        public string StrDocFlow
        {
            get => (string)GetValue(StrDocFlowProperty);
            set => SetValue(StrDocFlowProperty, value);
        }

        /// <summary>
        /// The article's Text is read differently per branch: as input to CreateDecryptedFile for
        /// video, as a document address for the web view, and as flow text for None.
        /// </summary>
        public void Activate(TheoryArticleContract article, ContentCategories category)
        {
            if (category == ContentCategories.Theory || category == ContentCategories.TheoryForAdmins)
            {
                if (article.IsVideo)
                {
                    DocUri = null;
                    webArticle.Visibility = Visibility.Collapsed;
                    // The returned path from CreateDecryptedFile is what the player gets, not the
                    // article text itself.
                    var fileUri = EncryptAndCompressUtility.CreateDecryptedFile(article.Text);
                    videoPlayer.PlayVideo(fileUri);
                    videoPlayer.Visibility = Visibility.Visible;
                }
                else
                {
                    videoPlayer.Visibility = Visibility.Collapsed;
                    // Once the page has loaded, this handler turns off the context menu and text
                    // selection in it; removed first, so it stays attached once.
                    webArticle.LoadCompleted -= WebArticleOnLoadCompleted;
                    webArticle.LoadCompleted += WebArticleOnLoadCompleted;

                    DocUri = article.Text;
                    webArticle.Visibility = Visibility.Visible;

                    // Late-bound access to the browser's DOM. The null-conditional calls skip
                    // scrolling when no document or window exists yet.
                    dynamic doc = webArticle.Document;
                    doc?.parentWindow?.scroll(0, 0);
                }

                StrDocFlow = null;
                flowDocArticle.Visibility = Visibility.Collapsed;
            }
            else if (category == ContentCategories.None)
            {
                DocUri = null;
                // Chained assignment hides both the browser and the video player in one statement.
                webArticle.Visibility = videoPlayer.Visibility = Visibility.Collapsed;

                StrDocFlow = article.Text;
                flowDocArticle.Visibility = Visibility.Visible;
                // Resets the flow view to its top so a newly shown article does not keep the
                // previous scroll offset.
                flowDocArticle.ScrollToHome();
            }
        }

        public void Deactivate()
        {
            // Invoke runs the stop on the UI thread and waits for it, so callers off that thread
            // can use Deactivate too. A hidden player is left alone.
            Dispatcher.Invoke(new Action(() =>
            {
                if (videoPlayer.Visibility == Visibility.Visible) videoPlayer.StopPlayingVideo();
            }));
        }

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "doc"),
         SuppressMessage("Microsoft.Control", "RCS1186")]
        private void WebArticleOnLoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs navigationEventArgs)
        {
            // отключение контекстного меню и выделения (тонировки текста) в браузере
            dynamic doc = webArticle.Document;
            // The document and its window are null until a page exists, and then there is nothing
            // to script.
            if (doc == null || doc.parentWindow == null)
            {
                return;
            }

            // Script failures are only written to debug output; the page stays shown with its
            // default menu and selection.
            try
            {
                doc.parentWindow.execScript(
                    @"document.getElementsByTagName('body')[0].oncontextmenu = function() { return false; };" +
                    "document.getElementsByTagName('body')[0].onselectstart = function() { return false; };", "javascript");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

        /// <summary>
        /// Only the back button is toggled. It is disabled on click and enabled again when the
        /// DataContext changes, which blocks repeated clicks until a new context arrives.
        /// </summary>
        private void EnabledControls(bool isEnabled)
        {
            BtnGoBack.IsEnabled = isEnabled;
        }

        public TheoryPreview()
        {
            InitializeComponent();
            // Silent stops script error dialogs for every page this browser shows. The browser
            // instance exists only once it navigates, so it is set again then.
            SuppressScriptErrors(webArticle, true);
            webArticle.Navigated += (s, e) => SuppressScriptErrors(webArticle, true);
            // The button text comes from the language lookup, keyed by name, with the second
            // argument passed alongside it.
            BtnGoBack.Content = Forward.NetExam.Shared.Language.Instance.Get("StandartTheory.GoBack", "Вернуться к списку статей");
        }
        
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void BtnGoBack_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled first so a second click cannot repeat the notify and hide
            // sequence while it runs.
            EnabledControls(false);
            Notify();
            MainViewModel.Current.LessonItemName = null;
            Deactivate();
            LessonPage.Current.QuestionPreviewHide();
        }

        private void Notify()
        {
            // When SrvClient.Notify returns false, lesson validation is skipped, but the rest of
            // the back sequence still runs.
            if (!SrvClient.Notify()) return;
            LessonPage.Current.ValidateLesson();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EnabledControls(true);
        }

        [SuppressMessage("ReSharper", "ArrangeStaticMemberQualifier")]
        private void FlowDocArticle_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The copy block is attached only while the flow view is visible and detached when it
            // hides, so it is never registered twice.
            if ((bool)e.NewValue)
            {
                flowDocArticle.Focus();
                DataObject.AddCopyingHandler(flowDocArticle, CopyingHandler);
            }
            else
            {
                DataObject.RemoveCopyingHandler(flowDocArticle, CopyingHandler);
            }
        }

        private void CopyingHandler(object sender, DataObjectCopyingEventArgs dataObjectCopyingEventArgs)
        {
            // Cancelling the command leaves the clipboard untouched for any copy started in the
            // flow view.
            dataObjectCopyingEventArgs.CancelCommand();
        }

        //отключить/включить скриптовые ошибки общим ключем Script Error Suppression
        private void SuppressScriptErrors(WebBrowser browser, bool suppress)
        {
            // get an IWebBrowser2 from the browser
            dynamic axIWebBrowser2 = browser.GetType().InvokeMember("ActiveXInstance",
                System.Reflection.BindingFlags.GetProperty |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic,
                null, browser, new object[] { });

            // ActiveXInstance is read through reflection because it is not public. When it is
            // still null, the call does nothing.
            if (axIWebBrowser2 != null) axIWebBrowser2.Silent = suppress;
        }
    }
}
