/*
 * Lets the user file a request after picking its type. On first appearance it turns
 * Settings.RoleKind into three role flags and asks ApiUsers for the request types matching those
 * flags, the company and the Kind given to the constructor. The returned types fill pickerType.
 * Button_Clicked then reads the chosen type, builds a Req_Request from it and the entered text,
 * and posts it, popping the page on success. Errors carrying "401" in their message are not shown.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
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
    public partial class NewRequestPage : ContentPage
    {
        /// <summary>
        /// Type filter passed unchanged to SelectAllRequestTypeAsync. Callers that pass nothing get
        /// 0, as RequestListPage's new-request button does.
        /// </summary>
        byte Kind = 0;
        public NewRequestPage(byte kind = 0)
        {
            InitializeComponent();
            Kind = kind;
        }
        /// <summary>
        /// Guards the type lookup so that coming back to this page from a pushed one does not
        /// reload the picker and reset the selection.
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
                    // Exactly one flag becomes 1 for RoleKind "1", "2" or "3". For example, "2"
                    // gives student 0, teacher 1, personnel 0, and any other value leaves all
                    // three at 0.
                    byte student = (byte)(Settings.RoleKind == "1" ? 1 : 0);
                    byte teacher = (byte)(Settings.RoleKind == "2" ? 1 : 0);
                    byte personnel = (byte)(Settings.RoleKind == "3" ? 1 : 0);
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    try
                    {
                        ApiUsers apiUsers = new ApiUsers();
                        DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                        var typeList = await apiUsers.SelectAllRequestTypeAsync(Settings.Company_ID, student, teacher, personnel, Kind, Settings.AccessToken);
                        pickerType.ItemsSource = typeList;
                        // Preselects the first type, so the null-selection check in Button_Clicked
                        // only fires when the list came back empty or loading failed.
                        if (typeList.Count > 0)
                        {
                            pickerType.SelectedIndex = 0;
                        }
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    }
                    catch (Exception e)
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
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
            // A type and a body are required here, but the subject is not; an empty subject is
            // sent as is.
            if (pickerType.SelectedItem == null)
            {
                await DisplayAlert("خطا", "نوع درخواست را انتخاب نمایید", "تایید");
                return;
            }
            if (string.IsNullOrEmpty(entBody.Text))
            {
                await DisplayAlert("خطا", "شرح درخواست را وارد نمایید", "تایید");
                return;
            }
            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                try
                {
                    ApiUsers apiUsers = new ApiUsers();
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    // The picker holds the objects returned by the type lookup, so the selected
                    // item is cast back to read its RequestType_ID.
                    var selectedType = pickerType.SelectedItem as Model.Tables.Req_RequestType;
                    var insertRequest = new Model.Tables.Req_Request()
                    {
                        Request_ID = 0,
                        Request_Body = entBody.Text,
                        Request_Branch_Ref = long.Parse(Settings.Branch_ID),
                        Request_Date = DateTime.Now,
                        Request_Subject = entSubject.Text,
                        Request_Customer_Ref = long.Parse(Settings.Customer_ID),
                        Request_RequestType_Ref = selectedType.RequestType_ID,
                        Request_RequestStatus_Ref = 1,
                        Request_Priority = 1
                    };
                    var submitresult = await apiUsers.InsertRequestAsync(insertRequest, Settings.AccessToken);
                    // Success is judged on the HTTP status alone. The page closes after the user
                    // confirms the alert, while a failure keeps the entered text on screen for
                    // another try.
                    if (submitresult.IsSuccessStatusCode)
                    {
                        var requestId = submitresult.Content.ReadAsStringAsync().Result.Replace("\\", "").Trim('"');
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("پیام", "درخواست شما با موفقیت ثبت شد", "تایید");
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        DependencyService.Get<ILodingPageService>().HideLoadingPage();
                        await DisplayAlert("پیام", "متاسفانه درخواست شما ثبت نشد", "تایید");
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
