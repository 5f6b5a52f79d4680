/*
 * Shows the sessions of a class and lets the student confirm or deny that each session was held.
 * On its first appearance with internet access, GetClassSessions loads the sessions into the
 * observable MySessionList and binds it to SessionsListView. It also sets FooterIsVisible when no
 * sessions come back. Tapping a row is allowed only when RegOK is true. The tap asks a yes/no
 * question, sends the answer for that session to the server and, on success, replaces the row in
 * place. On any failure the loading overlay is hidden. A 401 in the exception text pushes the
 * Login page, and other errors show a toast.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Solmedex.Helpers;
using Solmedex.Model.Views;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    public partial class ClassSessionPage : ContentPage
    {
        public string ClassID { get; set; }

        /// <summary>
        /// Supplied by the caller; when false, every tap is refused with a toast before anything is
        /// sent.
        /// </summary>
        public bool RegOK { get; set; }

        /// <summary>
        /// Becomes true when the server returns no sessions; it raises no change notification, so
        /// GetClassSessions rebinds the page after setting it.
        /// </summary>
        public bool FooterIsVisible { get; private set; }

        /// <summary>
        /// Replaced with a new collection on each load and then edited in place by Tapped, so the
        /// list view receives row-level replace notifications.
        /// </summary>
        public ObservableCollection<ClassSessions> MySessionList { get; private set; }

        bool _firstAppearance = true;


        public ClassSessionPage()
        {
            InitializeComponent();
        }

        public ClassSessionPage(string clsID, bool regOk)
        {
            InitializeComponent();
            ClassID = clsID;
            RegOK = regOk;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetClassSessions();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        async Task GetClassSessions()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var api = new ApiTeacher();
                // Sessions are read through ApiTeacher, using the class id and the stored access
                // token.
                var lst = await api.SelectAllClassSessionsAsync(ClassID, Settings.AccessToken);
                MySessionList = new ObservableCollection<ClassSessions>(lst);
                // An empty list turns the footer on; a non-empty list turns it off.
                if (lst.Count == 0) { FooterIsVisible = true; } else { FooterIsVisible = false; }

                // The new collection is handed to the list view through the main thread queue,
                // where list views must be updated.
                Device.BeginInvokeOnMainThread(() => { SessionsListView.ItemsSource = MySessionList; });

                // Clearing and restoring BindingContext makes the bindings read FooterIsVisible
                // and the other properties again.
                BindingContext = null;
                BindingContext = this;

                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
            }
        }

        async void Tapped(object sender, ItemTappedEventArgs e)
        {
            // An unapproved registration blocks the whole action, so no confirmation dialog is
            // shown and no request is sent.
            if (!RegOK)
            {
                DependencyService.Get<IMessage>().LongTime("ثبت نام شما تایید نشده است");
                return;
            }

            var session = e.Item as ClassSessions;
            if (sender is ListView listView) listView.SelectedItem = null;

            // The question includes the session number so the student knows which session is being
            // confirmed.
            var ans = await DisplayAlert("اخطار", "آیا برگزاری جلسه " + session.ClassSessions_No.ToString() + " را تایید می نمایید؟", "بله", "خیر");

            // Both answers are sent: Yes maps to "1" and No to "0", so choosing No records a
            // denial rather than cancelling.
            var confirmed = ans ? "1" : "0";

            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                var api = new ApiStudent();
                var res = await api.SessionConfirmAsync(session.ClassSessions_ID.ToString(), confirmed, Settings.AccessToken);
                // Any non-success status leaves the list unchanged and shows an error toast.
                if (res.IsSuccessStatusCode)
                {
                    // The row is found again by ClassSessions_ID; if it is no longer in the list,
                    // nothing is updated and no success toast is shown.
                    var oldItem = MySessionList.FirstOrDefault(x => x.ClassSessions_ID == session.ClassSessions_ID);
                    if (oldItem != null)
                    {
                        session.ClassSessions_StudentConfirmed = ans;
                        var index = MySessionList.IndexOf(oldItem);
                        // Writing through the indexer raises a Replace change on the
                        // ObservableCollection, and the list view redraws the row with the new
                        // confirmed flag.
                        MySessionList[index] = session;

                        DependencyService.Get<IMessage>().ShortTime("عملیات مورد نظر انجام شد");
                    }
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("عملیات مورد نظر متاسفانه به علت بروز خطا انجام نشد");
                }
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است");
                }
            }

        }
    }
}
