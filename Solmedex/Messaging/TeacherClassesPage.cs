/*
 * Lets a teacher narrow classes by department, term and status, then pick students from a tapped
 * class, and hands the chosen recipients back to the caller. A caller awaits Show, which pushes
 * the page and waits on a TaskCompletionSource; that task only completes after SelectStudentPage
 * returns a non-null list. The pickers work as a cascade: loading departments selects the first
 * one, its handler loads terms and selects the first term, and that handler defaults the status
 * and loads the class list. Any level that comes back empty shows the footer instead of continuing
 * the chain.
 */
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Solmedex.Messaging
{
    
    public partial class TeacherClassesPage : ContentPage
    {
        /// <summary>
        /// Completed by TapGestureRecognizer_Tapped with the chosen recipients. Show creates a new
        /// one on every call.
        /// </summary>
        TaskCompletionSource<List<Recipient>> _tcs;
        /// <summary>
        /// The navigation stack the caller supplied. Show pushes this page onto it, and the tap
        /// handler pops from it.
        /// </summary>
        Xamarin.Forms.INavigation navi;
        public bool FooterIsVisible { get; private set; }
        private List<Recipient> RecipientList { get; set; }
        /// <summary>
        /// Recipients chosen before this page opened. They are passed unchanged to
        /// SelectStudentPage so it can start from them.
        /// </summary>
        private List<Recipient> FirstRecipientList { get; set; }

        /// <summary>
        /// Stops the picker chain from reloading, and resetting selections, when the page reappears
        /// after SelectStudentPage closes. It is cleared before the connectivity check, so a first
        /// appearance while offline is not retried later.
        /// </summary>
        private bool _firstAppearance = true;
        public TeacherClassesPage(List<Recipient> recipients, Xamarin.Forms.INavigation navpage)
        {

            InitializeComponent();
            navi = navpage;
            FirstRecipientList = recipients;

            // The status choices are fixed here in code. Their ID values are sent to the class
            // query as the status filter.
            List<StaticPickerModel> statuses = new List<StaticPickerModel>();

            statuses.Add(new StaticPickerModel { ID = 0, Name = "درحال برگزاری" });
            statuses.Add(new StaticPickerModel { ID = 1, Name = "منتظر برگزاری" });
            statuses.Add(new StaticPickerModel { ID = 2, Name = "خاتمه یافته" });

            pickerStatus.ItemsSource = statuses;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetClasses();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }

            }
            
        }

        private async Task GetClasses()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiTeacher api = new ApiTeacher();
                var departments = await api.SelectAllDepartmentAsync(Settings.Company_ID,Settings.Branch_ID, Settings.AccessToken);
                pickerDepartment.ItemsSource = departments;
                if (departments.Count > 0)
                {
                    // Selecting index 0 raises the department SelectedIndexChanged event, which
                    // carries the chain on to terms.
                    pickerDepartment.SelectedIndex = 0;
                }
                else
                {
                    // No departments: the footer is shown, and BindingContext is reset through
                    // null so the view reads FooterIsVisible again, since it raises no
                    // notification.
                    FooterIsVisible = true;
                    BindingContext = null;
                    BindingContext = this;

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
        /// <summary>
        /// Completes only when a class is tapped and students are chosen. The returned list comes
        /// from SelectStudentPage.
        /// </summary>
        public async Task<List<Recipient>> Show()
        {
            _tcs = new TaskCompletionSource<List<Recipient>>();
            await navi.PushAsync(this);
            return await _tcs.Task;
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The class id is read as text from the Label named lblClassID inside the tapped row's
            // Frame.
            var classid = (((sender as Frame).FindByName("lblClassID")) as Label).Text;
            SelectStudentPage select = new SelectStudentPage(FirstRecipientList, Navigation, classid);
            var RecipientList__send = await select.Show();
            // A null result means nothing was chosen, so this page stays open and another class
            // can be tried.
            if (RecipientList__send != null)
            {
                RecipientList = RecipientList__send;
                // This page is popped before the result is set, so the awaiting caller resumes
                // with this page already gone.
                await navi.PopAsync();
                _tcs?.SetResult(RecipientList);
            }

        }

        private async void PickerDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pickerDepartment.SelectedItem != null)
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    ApiTeacher api = new ApiTeacher();
                    // Every query takes the company and branch from Settings. Here the selected
                    // department's id filters the terms.
                    var Department_ID = (pickerDepartment.SelectedItem as Pub_Department).Department_ID.ToString();
                    var terms = await api.SelectAllTermAsync(Settings.Company_ID, Department_ID, Settings.Branch_ID, Settings.AccessToken);
                    pickerTerm.ItemsSource = terms;
                    if (terms.Count > 0)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        // Raises the term event, which in turn loads the classes.
                        pickerTerm.SelectedIndex = 0;
                    }
                    else
                    {
                        FooterIsVisible = true;
                        BindingContext = null;
                        BindingContext = this;
                        // When there are no terms, the class list is cleared too, so classes from
                        // the previously selected department do not stay on screen.
                        List<Model.Views.Classes> classes = new List<Model.Views.Classes>();
                        classes.Clear();
                        ClassesListView.ItemsSource = classes;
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

        /// <summary>
        /// A term change needs a status, so the first status is chosen when none is set. The direct
        /// call reloads classes for the new term even when the status itself did not change.
        /// </summary>
        private void PickerTerm_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pickerStatus.SelectedItem == null)
            {
                pickerStatus.SelectedIndex = 0;
            }

            pickerStatus_SelectedIndexChanged(sender, e);
        }

        private async void pickerStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // All three pickers must have a selection; until then the handler does nothing. This
            // covers events raised while the chain is still being filled.
            if (pickerDepartment.SelectedItem != null && pickerTerm.SelectedItem!=null && pickerStatus.SelectedItem!=null)
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    ApiTeacher api = new ApiTeacher();
                    var Department_ID = (pickerDepartment.SelectedItem as Pub_Department).Department_ID.ToString();
                    var Term_ID = (pickerTerm.SelectedItem as Edu_Term).Term_ID.ToString();
                    // Status is sent as the ID of the chosen StaticPickerModel, for example 0 for
                    // the first entry.
                    var Status = (pickerStatus.SelectedItem as StaticPickerModel).ID.ToString();
                    var dataclasses = await api.SelectAllClassesAsync(Settings.Company_ID, Settings.Customer_ID, Department_ID, Term_ID, Settings.Branch_ID, Status, Settings.AccessToken);
                    ClassesListView.ItemsSource = dataclasses;
                    // Unlike the department and term branches, this sets the footer both ways, and
                    // hides it again when classes are found.
                    FooterIsVisible = dataclasses.Count == 0;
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
                        DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است");
                    }

                }
            }

        }


    }
}
