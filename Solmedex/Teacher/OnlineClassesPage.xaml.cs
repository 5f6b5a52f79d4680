/*
 * Lists the teacher's online classes filtered by department and term, and opens a class's rooms
 * when one is tapped. Loading is a chain of picker events. GetClasses fills the department picker
 * and selects its first entry. That fires the department handler, which loads terms and selects
 * the first term, and that fires the term handler, which loads the class list. FooterIsVisible
 * marks an empty result. Each step shows the shared loading overlay, and a 401 in an exception
 * message opens sign-in.
 */
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Services;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    public partial class OnlineClassesPage : ContentPage
    {
        /// <summary>
        /// This property raises no change notification, so each setter is followed by setting
        /// BindingContext to null and back to this, which makes bindings read the new value.
        /// </summary>
        public bool FooterIsVisible { get; private set; }
        /// <summary>
        /// Data loads only on the first appearance, so coming back from a class's rooms keeps the
        /// chosen filters and list.
        /// </summary>
        bool _firstAppearance = true;
        public OnlineClassesPage()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                // When there is no internet on the first appearance, only a toast is shown, and
                // the page stays empty because later appearances skip loading.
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
        async System.Threading.Tasks.Task GetClasses()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiTeacher apiTeacher = new ApiTeacher();
                var result = await apiTeacher.SelectAllDepartmentAsync(Settings.Company_ID, Settings.Branch_ID, Settings.AccessToken);
                // An entry with ID 0 is put first only when departments exist, so choosing it
                // sends 0 as the department ID.
                if (result.Count > 0)
                {
                    Pub_Department allDepartments = new Pub_Department() { Department_ID = 0, Department_Name = "همه" };
                    result.Insert(0, allDepartments);
                }
                pickerDepartment.ItemsSource = result;
                if(result.Count > 0)
                {
                    // Setting the index fires PickerDepartment_SelectedIndexChanged, which
                    // continues the loading chain.
                    pickerDepartment.SelectedIndex = 0;
                }
                else
                {
                    // With no departments the chain stops here, and only the empty footer is
                    // shown.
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
                    return;
                }
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
            }
        }
        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The class ID is read from the Label named lblClassID inside the tapped Frame and
            // passed on as text.
            string classID = (((sender as Frame).FindByName("lblClassID")) as Label).Text;
            await Navigation.PushAsync(new ClassRoomsPage(classID));
        }
        async void PickerDepartment_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (pickerDepartment.SelectedItem != null)
            {
                try
                {
                    // The overlay is shown without being initialised here, relying on the
                    // initialisation done in GetClasses.
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    ApiTeacher apiTeacher = new ApiTeacher();
                    string departmentId = (pickerDepartment.SelectedItem as Pub_Department).Department_ID.ToString();
                    var result = await apiTeacher.SelectAllTermAsync(Settings.Company_ID, departmentId, Settings.Branch_ID, Settings.AccessToken);
                    // An entry with ID 0 is always put first, so the list is never empty after
                    // this, and choosing it sends 0 as the term ID.
                    Edu_Term allTerms = new Edu_Term() { Term_ID = 0, Term_Name = "همه" };
                    result.Insert(0, allTerms);
                    pickerTerm.ItemsSource = result;
                    if(result.Count > 0)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        // Setting the index fires PickerTerm_SelectedIndexChanged, which loads the
                        // classes for the chosen department and term.
                        pickerTerm.SelectedIndex = 0;
                    }
                    else
                    {
                        FooterIsVisible = true;
                        BindingContext = null;
                        BindingContext = this;
                        List<OnlineClass> ClassList = new List<OnlineClass>();
                        ClassList.Clear();
                        ClassesListView.ItemsSource = ClassList;
                    }
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (ex.Message.Contains("401"))
                    {
                        await Navigation.PushAsync(new Login());
                        return;
                    }
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
            }
        }
        async void PickerTerm_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (pickerDepartment.SelectedItem != null && pickerTerm.SelectedItem != null)
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    ApiTeacher apiTeacher = new ApiTeacher();
                    string departmentId = (pickerDepartment.SelectedItem as Pub_Department).Department_ID.ToString();
                    string termId = (pickerTerm.SelectedItem as Edu_Term).Term_ID.ToString();
                    // Customer_ID is sent as the teacher filter together with the chosen
                    // department and term IDs, including 0 when the first entry of either picker
                    // is chosen.
                    var result = await apiTeacher.SelectAllOnlineClassAsync(Settings.Customer_ID, departmentId, termId, Settings.Branch_ID, Settings.AccessToken);
                    ClassesListView.ItemsSource = result;
                    // The footer is shown exactly when the server returns no classes.
                    FooterIsVisible = result.Count == 0;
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
                        return;
                    }
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
            }
            else
            {
                // Reached when either picker has no selection; the footer is shown while the last
                // class list is left unchanged.
                FooterIsVisible = true;
                BindingContext = null;
                BindingContext = this;
            }
        }
    }
}
