/*
 * Lets the user submit a free-text idea as a request record. On first appearance it asks for the
 * request types with all three role flags at zero and kind 1, and keeps the first type's ID in
 * TypeID. Button_Clicked later puts that ID on the new Req_Request and posts it. Both server calls
 * follow one pattern: show the loading overlay, call ApiUsers with the stored access token, then
 * hide the overlay. Errors whose message contains "401" are dropped without a toast.
 */
using Solmedex.Helpers;
using Solmedex.Services;
using System;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Requests
{
    public partial class NewIdeaPage : ContentPage
    {
        /// <summary>
        /// Set only by OnAppearing. It stays 0 when the lookup is skipped offline or throws, and
        /// Button_Clicked sends whatever value it holds.
        /// </summary>
        private long TypeID;
        public NewIdeaPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// OnAppearing fires every time the page becomes visible again, so this flag limits the
        /// type lookup to the first time.
        /// </summary>
        private bool _firstAppearance = true;
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    // All three role flags are zero here, unlike NewRequestPage, which derives one
                    // from Settings.RoleKind; the kind argument below is fixed at 1.
                    byte student = 0;
                    byte teacher = 0;
                    byte personnel = 0;
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    try
                    {
                        ApiUsers apiUsers = new ApiUsers();
                        DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                        var typeList = await apiUsers.SelectAllRequestTypeAsync(Settings.Company_ID, student, teacher, personnel, 1, Settings.AccessToken);
                        // An empty list makes this index throw. The catch below reports that as an
                        // error toast, and TypeID keeps its previous value.
                        TypeID = typeList[0].RequestType_ID;
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    }
                    catch (Exception e)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        // Messages containing "401" get no toast; every other failure is shown
                        // with its exception text appended.
                        if (!e.Message.Contains("401"))
                        {
                            DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + e.Message);
                        }
                    }
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }
        private async void Handle_Clicked_1(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Subject and body are both required. Each check shows its own alert and stops before
            // any network work.
            if (string.IsNullOrEmpty(entSubject.Text))
            {
                await DisplayAlert("خطا", "لطفا موضوع را وارد نمایید", "تایید");
                return;
            }
            if (string.IsNullOrEmpty(entBody.Text))
            {
                await DisplayAlert("خطا", "لطفا نظر خود را وارد نمایید", "تایید");
                return;
            }
            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                try
                {
                    ApiUsers apiUsers = new ApiUsers();
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    // New records go out with ID 0, status 1 and priority 1. long.Parse throws on
                    // a non-numeric Branch_ID or Customer_ID, which lands in the catch.
                    var insertRequest = new Model.Tables.Req_Request()
                    {
                        Request_ID = 0,
                        Request_Body = entBody.Text,
                        Request_Branch_Ref = long.Parse(Settings.Branch_ID),
                        Request_Date = DateTime.Now,
                        Request_Subject = entSubject.Text,
                        Request_Customer_Ref = long.Parse(Settings.Customer_ID),
                        Request_RequestType_Ref = TypeID,
                        Request_RequestStatus_Ref = 1,
                        Request_Priority = 1
                    };
                    var submitresult = await apiUsers.InsertRequestAsync(insertRequest, Settings.AccessToken);
                    // Only the HTTP status decides success. On success the page pops itself once
                    // the alert is dismissed.
                    if (submitresult.IsSuccessStatusCode)
                    {
                        var requestId = submitresult.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("پیام", "با سپاس٬ نظر شما با موفقیت ثبت شد", "تایید");
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("پیام", "متاسفانه نظر شما ثبت نشد", "تایید");
                    }
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (!ex.Message.Contains("401"))
                    {
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                    }
                }
            }
            else
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
            }
        }
    }
}
