/*
 * Loads a branch's free-exam registration settings, checks that registration is open now and that
 * the student has no blocking debt, then fills a department picker, a term picker and a list of
 * free exams for the chosen pair. Control runs from OnAppearing to GetData, then through the
 * picker selection handlers. Choosing a department re-selects the applicable setting and its
 * terms. Choosing a term and a department loads the exams through GetExams. ExamSetting is shared
 * state rewritten by both GetData and the department handler, and tapping an exam opens a session
 * page or the exam page depending on its session count and capacity.
 */
using Plugin.Media.Abstractions;
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Solmedex.Student
{
	public partial class NewFreeExam : ContentPage
	{
		/// <summary>
		/// GetExams sets this to true when the exam list is empty. Setting it raises no change
		/// notification, so GetExams resets BindingContext to make the bindings read it again.
		/// </summary>
		public bool FooterIsVisible { get; private set; }
		Por_FreeExamSetting ExamSetting { get; set; }
		/// <summary>
		/// OnAppearing also runs when the user returns from a pushed page, so this flag limits
		/// loading to the first appearance.
		/// </summary>
		bool _firstAppearance = true;
		System.Collections.Generic.List<Por_FreeExamSetting> ExamSettingList { get; set; }
		public NewFreeExam()
		{
			InitializeComponent();
			// Because the handler is attached here, GetData's assignment of SelectedIndex already
			// runs it and re-picks the setting for the first department.
			pickerDepartment.SelectedIndexChanged += PickerDepartment_SelectedIndexChanged;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			if (_firstAppearance)
			{
				_firstAppearance = false;
				if (Connectivity.NetworkAccess == NetworkAccess.Internet)
				{
					await GetData();
				}
				else
				{
					DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
				}
			}
		}
		async Task GetData()
		{
			try
			{
				DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
				DependencyService.Get<ILodingPageService>().ShowLoadingPage();

				ApiBase api = new ApiBase();
				ExamSettingList = await api.SelectAllExamSettingAsync(Settings.Branch_ID);
				// Only a single setting is validated here. With two or more settings, none is
				// chosen here, and the department handler picks one per department.
				if (ExamSettingList.Count == 1)
				{
					ExamSetting = ExamSettingList.First();
					// The non-short-circuit | evaluates both comparisons. The result is true when
					// now is before the start or after the end. For example, with a window from
					// the 1st to the 10th and today the 12th, the window message is shown and
					// loading stops.
					if (ExamSetting.FreeExamSetting_BeginDate > DateTime.Now | ExamSetting.FreeExamSetting_EndDate < DateTime.Now)
					{
						lblMessage.Text = "زمان فعال بودن ثبت نام آزمون از " + ExamSetting.FreeExamSetting_BeginDate.PersianDate() + " ساعت " + ExamSetting.FreeExamSetting_BeginDate.ToString("HH:mm") + " تا " + ExamSetting.FreeExamSetting_EndDate.PersianDate() + " ساعت " + ExamSetting.FreeExamSetting_EndDate.ToString("HH:mm") + " می باشد.";
						pnlMessage.BackgroundColor = Color.FromHex("#ef9a9a");

						pnlMessage.IsVisible = true;
						DependencyService.Get<ILodingPageService>().HideLoadingPage();
						return;
					}

					// Debt is checked only when the setting forbids debtors, and any positive debt
					// result blocks registration.
					if (ExamSetting.FreeExamSetting_PreventDebtor)
					{
						ApiStudent apist = new ApiStudent();
						var debt = await apist.GetStudentDebtDemandAsync(Settings.Customer_ID, Settings.Branch_ID, Settings.AccessToken);
						if (debt.Result > 0)
						{
							lblMessage.Text = "شما به علت داشتن بدهی قادر به ثبت نام نیستید. لطفا پس از پرداخت بدهی مجدد به این فرم مراجعه فرمایید";
							pnlMessage.BackgroundColor = Color.FromHex("#ef9a9a");

							pnlMessage.IsVisible = true;
							DependencyService.Get<ILodingPageService>().HideLoadingPage();
							return;
						}
					}
					var terms = await api.SelectAllExamTermAsync(Settings.Branch_ID, ExamSetting.FreeExamSetting_ID.ToString());
					pickerTerm.ItemsSource = terms;
					if (terms.Count > 0)
					{
						pickerTerm.SelectedIndex = 0;
					}
				}
				else if (ExamSettingList.Count == 0)
				{
					lblMessage.Text = "تنظیمات ثبت نام آزمون  یافت نشد لطفا با شعبه تماس بگیرید";
					pnlMessage.IsVisible = true;
					DependencyService.Get<ILodingPageService>().HideLoadingPage();
					return;
				}
				var depts = await api.SelectAllDepartmentAsync(Settings.Company_ID, Settings.Branch_ID, "0", "1");
				pickerDepartment.ItemsSource = depts;
				if (depts.Count > 0)
				{
					// Setting the index raises SelectedIndexChanged, so the department handler
					// runs and repeats the window and debt checks for this department.
					pickerDepartment.SelectedIndex = 0;
				}
				DependencyService.Get<ILodingPageService>().HideLoadingPage();
			}
			catch (Exception e)
			{
				DependencyService.Get<ILodingPageService>().HideLoadingPage();
				// Errors are told apart only by their text. A message containing "401" sends the
				// user to the login page, and anything else shows a generic toast.
				if (e.Message.Contains("401"))
				{
					await Navigation.PushAsync(new Solmedex.Login());
				}
				else
				{
					DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است");
				}
			}
		}
		private async void PickerDepartment_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (pickerDepartment.SelectedItem != null)
			{
				try
				{
					// Clears the previous message and setting so that a department without its own
					// setting does not keep the earlier one.
					pnlMessage.IsVisible = false;
					ExamSetting = null;
					DependencyService.Get<ILodingPageService>().ShowLoadingPage();
					ApiBase api = new ApiBase();
					string depId = (pickerDepartment.SelectedItem as Pub_Department).Department_ID.ToString();
					var exams = await api.SelectAllExamSettingAsync(Settings.Branch_ID);
					// Keeps the settings for this department plus general ones that have no
					// department. Descending order puts nulls last. For example, refs {null, 7}
					// for department 7 are ordered 7 then null, so the department-specific setting
					// wins over the general one.
					var examlst = exams.Where(x => x.FreeExamSetting_Department_Ref == long.Parse(depId) || x.FreeExamSetting_Department_Ref == null).OrderByDescending(y=>y.FreeExamSetting_Department_Ref);
					if (examlst.Count() > 0)
					{
						ExamSetting = examlst.First();
					}
					if (ExamSetting != null)
					{
						// Terms are fetched before the checks, but they are shown only if both the
						// window check and the debt check pass.
						var terms = await api.SelectAllExamTermAsync(Settings.Branch_ID, ExamSetting.FreeExamSetting_ID.ToString());
						if (ExamSetting.FreeExamSetting_BeginDate > DateTime.Now | ExamSetting.FreeExamSetting_EndDate < DateTime.Now)
						{
							lblMessage.Text = "زمان فعال بودن ثبت نام از " + ExamSetting.FreeExamSetting_BeginDate.PersianDate() + " ساعت " + ExamSetting.FreeExamSetting_BeginDate.ToString("HH:mm") + " تا " + ExamSetting.FreeExamSetting_EndDate.PersianDate() + " ساعت " + ExamSetting.FreeExamSetting_EndDate.ToString("HH:mm") + " می باشد.";
							pnlMessage.BackgroundColor = Color.FromHex("#ef9a9a");
							pnlMessage.IsVisible = true;
							DependencyService.Get<ILodingPageService>().HideLoadingPage();
							return;
						}
						if (ExamSetting.FreeExamSetting_PreventDebtor)
						{
							ApiStudent apist= new ApiStudent(); 
							var debt = await apist.GetStudentDebtDemandAsync(Settings.Customer_ID,Settings.Branch_ID,Settings.AccessToken);
							if (debt.Result>0)
							{
								lblMessage.Text = "شما به علت داشتن بدهی قادر به ثبت نام نیستید. لطفا پس از پرداخت بدهی مجدد به این فرم مراجعه فرمایید";
								pnlMessage.BackgroundColor = Color.FromHex("#ef9a9a");
								pnlMessage.IsVisible = true;
								DependencyService.Get<ILodingPageService>().HideLoadingPage();
								return;
							}
						}
						pickerTerm.ItemsSource = terms;
						if (terms.Count > 0)
						{
							pickerTerm.SelectedIndex = 0;
						}
					}
					else
					{
						pnlMessage.BackgroundColor = Color.FromHex("#ef9a9a");
						lblMessage.Text = "تنظیمات ثبت نام یافت نشد لطفا با شعبه تماس بگیرید";
						pnlMessage.IsVisible = true;
						DependencyService.Get<ILodingPageService>().HideLoadingPage();
						return;
					}
					DependencyService.Get<ILodingPageService>().HideLoadingPage();
				}
				catch (Exception ex)
				{
					DependencyService.Get<ILodingPageService>().HideLoadingPage();
					if (ex.Message.Contains("401"))
					{
						await Navigation.PushAsync(new Solmedex.Login());
					}
					else
					{
						DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است");
					}
				}
			}
		}

		private async void pickerTerm_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Both pickers must have a selection, because GetExams reads both of them.
			if (pickerTerm.SelectedItem != null && pickerDepartment.SelectedItem != null)
			{
				await GetExams();
			}
		}
		async Task GetExams()
		{
			try
			{
				DependencyService.Get<ILodingPageService>().ShowLoadingPage();
				// The exam query is filtered by the term reference, not by the term row's own id.
				string termId = (pickerTerm.SelectedItem as Por_FreeExamTerm).FreeExamTerm_Term_Ref.ToString();
				string depId = (pickerDepartment.SelectedItem as Pub_Department).Department_ID.ToString();
				ApiBase api = new ApiBase();
				var freeExams = await api.SelectAllFreeExamsAsync(Settings.Branch_ID, termId, depId);
				ExamsListView.ItemsSource = freeExams;
				FooterIsVisible = freeExams.Count == 0;
				// Setting the context to null and then back to this forces every binding to
				// refresh, which picks up the new FooterIsVisible value.
				BindingContext = null;
				BindingContext = this;
				DependencyService.Get<ILodingPageService>().HideLoadingPage();
			}
			catch (Exception e)
			{
				DependencyService.Get<ILodingPageService>().HideLoadingPage();
				if (e.Message.Contains("401"))
				{
					await Navigation.PushAsync(new Solmedex.Login());
				}
				else
				{
					DependencyService.Get<IMessage>().ShortTime("متاسفانه خطایی رخ داده است");
				}
			}
		}
		async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			var selectedExam = (e.Item as FreeExams);
			// Exams with sessions open the session page without a capacity check. Only exams
			// without sessions are blocked when CanSelect is false.
			if (selectedExam.FreeExam_SessionCount != 0)
			{
				FreeExamSessionPage currentPage = new FreeExamSessionPage
				{
					_freeExam = (e.Item as FreeExams)
				};
				await Navigation.PushAsync(currentPage);
			}
			else
			{
				if (selectedExam.CanSelect==false)
				{
					DependencyService.Get<IMessage>().ShortTime("ظرفیت تکمیل می باشد");
					return;
				}
				FreeExamPage _NewFreeExamPage = new FreeExamPage
				{
					BindingContext = e.Item as FreeExams
				};
				await Navigation.PushAsync(_NewFreeExamPage);
			}
		}
		async void Handle_Clicked(object sender, EventArgs e)
		{
			// Uses the same routing as Handle_ItemTapped, but takes the exam from the clicked
			// Frame's binding context.
			var selectedExam = (sender as Frame).BindingContext as FreeExams;
			if (selectedExam.FreeExam_SessionCount != 0)
			{
				FreeExamSessionPage currentPage = new FreeExamSessionPage
				{
					_freeExam = selectedExam
				};
				await Navigation.PushAsync(currentPage);
			}
			else
			{
				if (selectedExam.CanSelect == false)
				{
					DependencyService.Get<IMessage>().ShortTime("ظرفیت تکمیل می باشد");
					return;
				}
				FreeExamPage _NewFreeExamPage = new FreeExamPage
				{
					BindingContext = selectedExam
				};
				await Navigation.PushAsync(_NewFreeExamPage);

			}
		}
	}
}
