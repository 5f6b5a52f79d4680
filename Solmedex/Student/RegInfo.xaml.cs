/*
 * Shows one registration's details and lets the learner open its class sessions or download its
 * PDF. On the first appearance with internet access, GetRegistration loads the record into
 * regModel. OnAppearing then copies its fields into the labels, turning dates into Persian dates
 * and flags into fixed texts, and reveals the table. The session button passes on the class ID
 * label and the RegOk value captured in that step. The download button fetches the registration
 * PDF, shows a percentage on the button while bytes arrive, restores the caption when the download
 * ends, and sends DownloadFinished on success.
 */
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using Solmedex.Helpers;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Student
{
    public partial class RegInfo : ContentPage
    {
        /// <summary>
        /// Registration ID from the constructor, used both for the API fetch and for the PDF
        /// address.
        /// </summary>
        private string RegID = "0";
        private bool _firstAppearance = true;
        /// <summary>
        /// Null until GetRegistration succeeds. If the fetch fails it keeps its earlier value, and
        /// the labels are then left unfilled.
        /// </summary>
        private RegistrationStudent regModel;
        /// <summary>
        /// Copied from Registration_Ok when the record loads and passed to ClassSessionPage. It
        /// stays false if no record loaded.
        /// </summary>
        private bool RegOk = false;

        public RegInfo(string regID)
        {
            InitializeComponent();

            RegID = regID;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (_firstAppearance)
            {
                _firstAppearance = false;

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Awaited before the labels are filled, because regModel is only set inside
                    // this call.
                    await GetRegistration(RegID);

                    if (regModel != null)
                    {
                        lblCourseName.Text = regModel.Course_Name;
                        lblClassTitle.Text = regModel.Class_Title;
                        lblRegDate.Text = GlobalFunctions.PersianDate(regModel.Registration_RegDate);
                        lblTermName.Text = regModel.Term_Name;
                        lblClassID.Text = regModel.Registration_Class_Ref.ToString();
                        lblDepartment_Name.Text = regModel.Department_Name;
                        lblClass_Property.Text = regModel.Class_Property;
                        lblClassType_Name.Text = regModel.ClassType_Name;
                        // A missing optional date becomes an empty text instead of being
                        // converted.
                        lblClass_BeginDate.Text = regModel.Class_BeginDate.HasValue ? GlobalFunctions.PersianDate(regModel.Class_BeginDate.Value) : "";
                        lblClass_MidTermDate.Text = regModel.Class_MidTermDate.HasValue ? GlobalFunctions.PersianDate(regModel.Class_MidTermDate.Value) : "";
                        lblClass_ExamDate.Text = regModel.Class_ExamDate.HasValue ? GlobalFunctions.PersianDate(regModel.Class_ExamDate.Value) : "";
                        lblClass_EndDate.Text = regModel.Class_EndDate.HasValue ? GlobalFunctions.PersianDate(regModel.Class_EndDate.Value) : "";
                        lblTeacher_Name.Text = $"{regModel.Teacher_FName} {regModel.Teacher_LName}";
                        lblClass_SessionCount.Text = regModel.Class_SessionCount.ToString();
                        // The format keeps at most two decimals and drops trailing zeros, so 17.50
                        // shows as 17.5 and 18 shows as 18.
                        lblRegistration_Score.Text = regModel.Registration_Score.ToString("0.##");
                        lblRegistration_Condition.Text = GlobalFunctions.GetPassStatusText(regModel.Registration_Condition);
                        // A rank of zero or less shows as blank instead of a number.
                        lblRankInClass.Text = regModel.RankInClass > 0 ? regModel.RankInClass.ToString() : "";
                        lblRegistration_Ok.Text = regModel.Registration_Ok ? "تایید شده" : "تایید نشده";
                        RegOk = regModel.Registration_Ok;
                        lblRegistration_Suspended.Text = regModel.Registration_Suspended ? "تعلیق شده اید" : "خیر";
                        lblRegistration_IsCompany.Text = regModel.Registration_IsCompany ? "سازمانی" : "آزاد";
                        // N0 rounds to a whole number and adds the current culture's group
                        // separators, so 1500000 can show as 1,500,000.
                        lblRegistration_OrgSalary.Text = regModel.Registration_OrgSalary.ToString("N0");
                        lblRegistration_Unit.Text = regModel.Registration_Unit.ToString();
                        lblRegistration_Canceled.Text = regModel.Registration_Canceled ? "انصراف دادید" : "خیر";
                        lblRegistration_CancelDate.Text = regModel.Registration_CancelDate.HasValue ? GlobalFunctions.PersianDate(regModel.Registration_CancelDate.Value) : "";
                        lblRegistration_CancelDesc.Text = regModel.Registration_CancelDesc;
                    }

                    // The table is shown after the fetch whether or not a record came back.
                    tblInfo.IsVisible = true;
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
        }

        private async Task GetRegistration(string regID)
        {
            try
            {
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();

                var apiService = new ApiStudent();
                // The await throws before this assignment when the call fails, so regModel keeps
                // its previous value.
                regModel = await apiService.GetRegistrationAsync(regID, Settings.AccessToken);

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

        private async void btnSession_Clicked(object sender, EventArgs e)
        {
            // Takes the class ID from the label text. Before the record loads, that is whatever
            // text the label holds from its XAML.
            await Navigation.PushAsync(new ClassSessionPage(lblClassID.Text, RegOk));
        }

        /// <summary>
        /// Runs synchronously and only starts the download and wires its handler. Every later
        /// button change comes through the file's PropertyChanged events.
        /// </summary>
        private void MaterialButton_ClickedAsync(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            try
            {
                // The caption is captured once, so each progress text is built on the original
                // caption instead of stacking percentages, and the caption can be put back when
                // the download ends.
                string btnDownloadText = btnDownload.Text;
                // The PDF address is the configured web root followed by the registration PDF path
                // and RegID.
                Downloader dl = new Downloader(Settings.Web_URL + "/SStimul/RegistrationPDF/" + RegID);

                // Every button change inside this handler is posted with BeginInvokeOnMainThread,
                // because controls may only be updated on the UI thread.
                dl.File.PropertyChanged += (sender1, e1) =>
                {
                    if (e1.PropertyName == nameof(IDownloadFile.Status))
                    {
                        var file = (IDownloadFile)sender1;
                        switch (file.Status)
                        {
                            case DownloadFileStatus.CANCELED:
                            case DownloadFileStatus.FAILED:
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    btnDownload.Text = btnDownloadText;
                                });
                                break;
                            case DownloadFileStatus.COMPLETED:
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        btnDownload.Text = btnDownloadText;
                                    });

                                    // Sent with this page as the sender, for any MessagingCenter
                                    // subscriber listening for DownloadFinished.
                                    MessagingCenter.Send(this, "DownloadFinished");
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    // Progress is recomputed when either byte count changes, so a percentage
                    // appears whichever count is updated first.
                    if (e1.PropertyName == nameof(IDownloadFile.TotalBytesWritten))
                    {
                        var file = (IDownloadFile)sender1;
                        var expectedBytes = file.TotalBytesExpected;
                        var writtenBytes = file.TotalBytesWritten;

                        // Skips the update while the expected size is zero or less, which also
                        // avoids dividing by zero.
                        if (expectedBytes > 0)
                        {
                            var percentage = Math.Round((writtenBytes / expectedBytes) * 100);

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                btnDownload.Text = $"{btnDownloadText} ({percentage}%)";
                            });
                        }
                    }

                    if (e1.PropertyName == nameof(IDownloadFile.TotalBytesExpected))
                    {
                        var file = (IDownloadFile)sender1;
                        var expectedBytes = file.TotalBytesExpected;
                        var writtenBytes = file.TotalBytesWritten;

                        if (expectedBytes > 0)
                        {
                            var percentage = Math.Round((writtenBytes / expectedBytes) * 100);

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                btnDownload.Text = $"{btnDownloadText} ({percentage}%)";
                            });
                        }
                    }
                };

                dl.StartDownloading(true);
            }
            catch (Exception ex)
            {
                // Only the setup and start can throw into this block. A failure during the
                // transfer arrives as the FAILED status instead.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
                return;
            }
        }
    }
}
