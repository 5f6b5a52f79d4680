/*
 * Code-behind for a teacher's class list, filtered by three pickers that load in a chain. On first
 * appearance the page fetches departments. Selecting the first department loads that department's
 * terms. Selecting a term makes sure a status is chosen, then queries classes for the current
 * department, term and status. Every remote call shows the shared loading overlay and hides it
 * again on success or failure. An error whose message contains "401" sends the user to the Login
 * page. Any other error shows a short toast.
 */
using Solmedex.Helpers;
using Solmedex.Model;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    public partial class TeacherClassesPage : ContentPage
    {
        /// <summary>
        /// Set with no change notification, so after each change the code clears and reassigns
        /// BindingContext to make the XAML re-read it; true means there is nothing to list.
        /// </summary>
        public bool FooterIsVisible { get; private set; }

        /// <summary>
        /// Limits the department load to the first OnAppearing, so coming back from a pushed page
        /// such as ClassInfoPage keeps the current filters and list.
        /// </summary>
        bool _firstAppearance = true;
        public TeacherClassesPage()
        {
            InitializeComponent();
            // ID 100 is the leading catch-all entry and 0 to 2 are single statuses; the chosen ID
            // goes to SelectAllClassesAsync as a string.
            List<StaticPickerModel> pickerStatusItemsSource = new List<StaticPickerModel>();
            pickerStatusItemsSource.Add(new StaticPickerModel { ID = 100, Name = "همه" });
            pickerStatusItemsSource.Add(new StaticPickerModel { ID = 0, Name = "درحال برگزاری" });
            pickerStatusItemsSource.Add(new StaticPickerModel { ID = 1, Name = "منتظر برگزاری" });
            pickerStatusItemsSource.Add(new StaticPickerModel { ID = 2, Name = "خاتمه یافته" });
            pickerStatus.ItemsSource = pickerStatusItemsSource;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (_firstAppearance)
            {
                _firstAppearance = false;

                // With no internet the load is skipped and only a toast is shown, and because
                // _firstAppearance is already false it is not retried on the next appearance.
                var current = Connectivity.NetworkAccess;
                if (current == NetworkAccess.Internet)
                {
                    await GetClasses();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        /// <summary>
        /// دریافت اطلاعات کلاسهای آموزشی
        /// </summary>
        private async System.Threading.Tasks.Task GetClasses()
        {
            try
            {
                // The loading page is initialised here only; the handlers below call Show and Hide
                // on the same dependency service and rely on this having run first.
                ILodingPageService _ILoadingPage = DependencyService.Get<ILodingPageService>();
                _ILoadingPage.InitLoadingPage(new LoadingIndicatorPage1());
                _ILoadingPage.ShowLoadingPage();
                var service = new ApiTeacher();
                var departmentResponse = await service.SelectAllDepartmentAsync(Settings.Company_ID,
                                                                                Settings.Branch_ID,
                                                                                Settings.AccessToken);

                // The catch-all department with ID 0 is added only when the service returned rows,
                // so an empty result stays empty and reaches the footer branch below.
                if (departmentResponse.Count > 0)
                {
                    Model.Tables.Pub_Department dep = new Model.Tables.Pub_Department() { Department_ID = 0, Department_Name = "همه" };
                    departmentResponse.Insert(0, dep);
                }

                pickerDepartment.ItemsSource = departmentResponse;

                if (departmentResponse.Count > 0)
                {
                    // Setting the index raises PickerDepartment_SelectedIndexChanged, which starts
                    // the term and class loads.
                    pickerDepartment.SelectedIndex = 0;
                }
                else
                {
                    // No departments means no classes, so the footer is shown and the bindings are
                    // refreshed.
                    FooterIsVisible = true;
                    BindingContext = null;
                    BindingContext = this;
                }

                _ILoadingPage.HideLoadingPage();
            }
            catch (Exception ex)
            {
                // Hides the overlay on failure too, so it never stays over the page.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // A message containing "401" is taken as an expired or invalid token, and the user
                // is sent to log in again.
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
        /// ریدایرکت به صفحه مشخصات کلاس
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Expects the tapped Frame's template to hold a Label named lblClassID whose
            // BindingContext is the row's Classes item.
            Label _labelClassID = (sender as Frame).FindByName<Label>("lblClassID");
            bool Isopen = (_labelClassID.BindingContext as Classes).IsOpen;
            string classid = (_labelClassID.BindingContext as Classes).Class_ID.ToString();
            // ClassInfoPage receives the class ID as a string, together with the row's IsOpen
            // flag.
            await Navigation.PushAsync(new ClassInfoPage(classid, Isopen));
        }

        private async void PickerDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pickerDepartment.SelectedItem != null)
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    var service = new ApiTeacher();
                    // Department ID 0 is the catch-all entry added in GetClasses and is sent to
                    // the service like any other ID.
                    var departmentid = (pickerDepartment.SelectedItem as Model.Tables.Pub_Department).Department_ID.ToString();

                    var termResponse = await service.SelectAllTermAsync(Settings.Company_ID,
                                                                        departmentid,
                                                                        Settings.Branch_ID,
                                                                        Settings.AccessToken);
                    // The catch-all term with ID 0 is inserted whatever the service returns.
                    Model.Tables.Edu_Term allTerms = new Model.Tables.Edu_Term() { Term_ID = 0, Term_Name = "همه" };
                    termResponse.Insert(0, allTerms);
                    pickerTerm.ItemsSource = termResponse;

                    if (termResponse.Count > 0)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        // Selecting the first term raises PickerTerm_SelectedIndexChanged, which
                        // goes on to load the classes.
                        pickerTerm.SelectedIndex = 0;
                    }
                    else
                    {
                        FooterIsVisible = true;
                        BindingContext = null;
                        BindingContext = this;
                        List<Classes> classes = new List<Classes>();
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

        private void PickerTerm_SelectedIndexChanged(object sender, EventArgs e)
        {
            // On the first pass no status is chosen yet, so the catch-all entry at index 0 becomes
            // the default.
            if (pickerStatus.SelectedItem == null)
            {
                pickerStatus.SelectedIndex = 0;
            }

            // Called directly so the class list reloads for the new term even when the status
            // selection itself did not change.
            pickerStatus_SelectedIndexChanged(sender, e);
        }

        private async void pickerStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While the chain is still filling the pickers, this runs before all three have a
            // selection and then does nothing.
            if (pickerDepartment.SelectedItem != null && pickerTerm.SelectedItem != null && pickerStatus.SelectedItem != null)
            {
                try
                {
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    var service = new ApiTeacher();
                    var departmentid = (pickerDepartment.SelectedItem as Model.Tables.Pub_Department).Department_ID.ToString();
                    var termid = (pickerTerm.SelectedItem as Model.Tables.Edu_Term).Term_ID.ToString();
                    var statusId = (pickerStatus.SelectedItem as StaticPickerModel).ID.ToString();
                    var response = await service.SelectAllClassesAsync(Settings.Company_ID,
                                                                        Settings.Customer_ID,
                                                                       departmentid,
                                                                       termid,
                                                                       Settings.Branch_ID,
                                                                       statusId,
                                                                       Settings.AccessToken);

                    ClassesListView.ItemsSource = response;
                    // An empty class list turns the footer on, and a non-empty one turns it off
                    // again.
                    FooterIsVisible = response.Count == 0;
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
