/*
 * Lists a student's homework, filtered by class, in pages of fifteen. On the first appearance it
 * loads the student's registrations into the class picker. Selecting a registration builds a new
 * infinite-scroll collection whose load callback first asks the API for the total count and then
 * for the next page. That total decides whether more pages can load. Tapping a card opens a detail
 * page bound to that homework.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    public partial class Homeworks : ContentPage
    {
        /// <summary>
        /// Number of homework items requested per page; the page number is derived from it.
        /// </summary>
        private const int PageSize = 15;
        public bool FooterIsVisible { get; private set; }
        private bool _isBusy { get; set; }

        public InfiniteScrollCollection<Edu_HomeWork> Items { get; set; }
        public int ItemsCount { get; set; }
        /// <summary>
        /// Keeps the registration load to the first appearance only, so returning from a detail
        /// page keeps the current class and list.
        /// </summary>
        bool _firstAppearance = true;

        public Homeworks()
        {
            InitializeComponent();
            BindingContext = this;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await GetRegistrations();
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }
        /// <summary>
        /// Fills the class picker; selecting index 0 raises SelectedIndexChanged, which starts the
        /// first homework load.
        /// </summary>
        async Task GetRegistrations()
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                ApiStudent api = new ApiStudent();
                List<Registration> lst = await api.SelectAllRegistrationAsync(Settings.Customer_ID, Settings.Branch_ID, Settings.AccessToken);
                // The "all classes" entry with class ref 0 is added only when the student has at
                // least one registration, so an empty result leaves the picker empty and no
                // homework load starts.
                if (lst.Count > 0)
                {
                    Registration reg = new Registration() { Registration_Class_Ref = 0, 
                        Course_Name = "همه کلاس ها",
                    };
                    lst.Insert(0, reg);
                }

                pickerClasses.ItemsSource = lst;
                if (lst.Count > 0)
                {
                    pickerClasses.SelectedIndex = 0;
                }
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // An authorization failure is recognised only by "401" appearing in the exception
                // message, and it sends the user to the login page.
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

        /// <summary>
        /// Runs on every class change and replaces Items, so paging restarts at page 1 for the new
        /// class.
        /// </summary>
        protected async void pickerClasses_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pickerClasses.SelectedItem != null)
            {
                try
                {
                    Items = new InfiniteScrollCollection<Edu_HomeWork>
                    {
                        OnLoadMore = async () =>
                        {
                            try
                            {
                                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                                // The class id is read from the picker on each load, so a later
                                // page uses whatever class is selected at that moment.
                                string classId = (pickerClasses.SelectedItem as Registration).Registration_Class_Ref.ToString();

                                ApiStudent apiStudent = new ApiStudent();
                                // The total is fetched again on every page load; OnCanLoadMore
                                // compares against this value, and a total of 0 marks the footer
                                // visible.
                                ItemsCount = await apiStudent.GetStudentHomeworksCountAsync(Settings.Customer_ID, Settings.Branch_ID, classId, Settings.AccessToken);
                                FooterIsVisible = ItemsCount == 0;
                                // This is the page's inherited IsBusy flag, set around the page
                                // request.
                                IsBusy = true;

                                // Integer division turns the loaded count into the next one-based
                                // page; with 30 items loaded, 30 / 15 = 2, so page 3 is requested.
                                var page = Items.Count / PageSize;
                                page++;
                                var items = await apiStudent.SelectStudentHomeworksAsync(page.ToString(), PageSize.ToString(), Settings.Customer_ID, Settings.Branch_ID, classId, Settings.AccessToken);

                                IsBusy = false;
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                return items;
                            }
                            catch (Exception e2)
                            {
                                IsBusy = false;
                                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                                if (e2.Message.Contains("401"))
                                {
                                    await Navigation.PushAsync(new Login());
                                }
                                else
                                {
                                    DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است");
                                }
                                // Returning an empty list after a failure adds no items, so the
                                // collection stays as it was.
                                return new List<Edu_HomeWork>();
                            }
                        },
                        OnCanLoadMore = () => Items.Count < ItemsCount
                    };
                    // Loads the first page before the list view is given the collection.
                    await Items.LoadMoreAsync();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        HomeworkListView.ItemsSource = Items;
                    });
                }
                catch (Exception e1)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (e1.Message.Contains("401"))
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
        /// The tapped card's binding context is the homework item, and it becomes the detail page's
        /// binding context.
        /// </summary>
        protected async void HomeWork_Clicked(object sender, EventArgs e)
        {
            HomeWork page = new HomeWork()
            {
                BindingContext = (sender as XF.Material.Forms.UI.MaterialCard).BindingContext as Edu_HomeWork
            };
            await Navigation.PushAsync(page);
        }

    }
}
