/*
 * A modal picker that lists the students of one class as recipients and returns the chosen ones to
 * a caller awaiting Show. Show creates a TaskCompletionSource and pushes the page on the
 * navigation passed to the constructor. OK completes that task with the checked recipients, and
 * the other close button completes it with the list given at construction. On the first
 * appearance, if online, the page loads the registrations of ClassID and makes one unchecked row
 * for each registration that has a student user ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Solmedex.Helpers;
using Solmedex.Model.Views;
using Solmedex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Messaging
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectStudentPage : ContentPage
    {
        /// <summary>
        /// Created by Show and completed by OK or cancel, which is how the awaiting caller gets its
        /// result.
        /// </summary>
        TaskCompletionSource<List<Recipient>> _tcs;
        /// <summary>
        /// Comes from the caller and is used for both the push and the pops, rather than the page's
        /// own Navigation.
        /// </summary>
        INavigation navi;
        private bool checkAll;
        /// <summary>
        /// Rows bound to ClassesListView. The list view shows these same Recipient objects, so the
        /// row buttons change the objects that OK reads.
        /// </summary>
        List<Recipient> RecipientList { get; set; } = new List<Recipient>();
        /// <summary>
        /// The caller's earlier selection, returned unchanged when the user cancels.
        /// </summary>
        private List<Recipient> FirstRecipientList { get; set; }
        public string ClassID;
        public bool FooterIsVisible
        { get; private set; }
        private bool _firstAppearance = true;
        public SelectStudentPage(List<Recipient> recipients, INavigation navpage, string clsID)
        {
            InitializeComponent();
            navi = navpage;
            FirstRecipientList = recipients;
            this.ClassID = clsID;

        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (_firstAppearance)
            {
                // Cleared first so the students are loaded only once, even if the page appears
                // again.
                _firstAppearance = false;
                if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    await GetStudents();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }
        private async Task GetStudents()
        {
            
            try
            {
                // Hidden while loading, then shown only when the class has no registrations.
                FooterIsVisible = false;
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiTeacher serverCon = new ApiTeacher();
                // Failures, including "401" responses, arrive as exceptions and are handled in the
                // catch block.
                List<Registration> lst = await serverCon.SelectAllRegistrationAsync(this.ClassID, Settings.AccessToken);
                if (lst.Count == 0)
                    FooterIsVisible = true;
                else
                    FooterIsVisible = false;
                RecipientList = new List<Recipient>();
                if (lst.Count > 0)
                {
                    foreach (Registration item in lst)
                    {
                        // Registrations without a student user ID are skipped. For example, 5
                        // registrations with 2 missing an ID give 3 rows, and the footer stays
                        // hidden.
                        if (item.Student_UserID.HasValue)
                        {
                            RecipientList.Add(new Recipient()
                            {
                                Checked = false,
                                Course_Name = item.Course_Name,
                                Full_Name = item.Student_FName + " " + item.Student_LName,
                                User_ID=item.Student_UserID
                            });
                        }
                    }
                    
                }
                else
                    FooterIsVisible = true;
                ClassesListView.ItemsSource = RecipientList;
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                if (ex.Message.Contains("401"))
                {
                    // A "401" error opens the login page modally over this picker.
                    await Navigation.PushModalAsync(new NavigationPage(new Login()));
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
            }
        }
        void Handle_Clicked_2(object sender, System.EventArgs e)
        {


            // The CommandParameter is the row's Recipient, the same object held in RecipientList,
            // so flipping Checked here changes what OK returns.
            var item = (Recipient)(sender as Button).CommandParameter;

            var isChecked = item.Checked;
            item.Checked = !isChecked;
            var userChecked = RecipientList.FirstOrDefault(x => x == item);
            if (userChecked != null)
            {
                int index = RecipientList.IndexOf(userChecked);
                RecipientList[index] = item;
            }

        }
        async void BtnOK_Clicked(object sender, System.EventArgs e)
        {

            // The page is popped first. The caller resumes only when SetResult runs below.
            await navi.PopModalAsync();
            List<Recipient> lst = new List<Recipient>();
            foreach (Recipient item in RecipientList)
            {
                // Only checked recipients are returned, in the order of RecipientList.
                if (item.Checked)
                {
                    lst.Add(item);
                }
            }
                
            
            // _tcs is null unless the page was opened through Show. In that case the page just
            // closes.
            _tcs?.SetResult(lst);
        }
        /// <summary>
        /// PushModalAsync returns once the page is shown. The result comes later, when OK or cancel
        /// completes _tcs.
        /// </summary>
        public async Task<List<Recipient>> Show()
        {
            // Open the window
            _tcs = new TaskCompletionSource<List<Recipient>>();
            await navi.PushModalAsync(this);
            // waits until task is completed:
            return await _tcs.Task;
        }

        async void Handle_Clicked_1(object sender, System.EventArgs e)
        {
            await navi.PopModalAsync();
            // Cancel returns the list passed to the constructor instead of the current rows.
            _tcs?.SetResult(FirstRecipientList);
        }

        private void btnSelectAll_Clicked(object sender, EventArgs e)
        {
            if(RecipientList.Count>0)
            {
                // Alternates on each press: the first press checks every row and the second
                // unchecks every row, whatever single rows were toggled in between.
                checkAll = !checkAll;
                RecipientList.ToList().ForEach(c => 
                { c.Checked = checkAll; });
            }
        }
    }
}
