/*
 * Edits one homework, the Edu_HomeWork placed in BindingContext by the caller, together with the
 * files attached to it. OnAppearing copies the deadline into the date and time entries and MDate,
 * and it loads the file list on the first appearance only. Save checks the inputs and that the
 * homework module is enabled, writes the entries back into the bound object, then inserts or
 * updates it. Uploads, both photo and picked file, need a saved homework with a nonzero ID. After
 * an upload or a delete, the list is reloaded through GetHomeworkFiles. A loading overlay covers
 * the server calls, and an exception message containing "401" sends the user to Login.
 */
using Solmedex.Helpers;
using Solmedex.Model.Tables;
using Solmedex.Services;
using Solmedex.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
	public partial class NewHomeworkPage : ContentPage
	{
		/// <summary>
		/// Holds the deadline day, and is null after clearing. The time of day is kept separately
		/// in entTime and added to this date only when saving.
		/// </summary>
		public DateTime? MDate { get; set; }
		public long ClassID { get; set; }
		/// <summary>
		/// Keeps the file list from being fetched again each time the page reappears, for example
		/// after returning from a pushed ViewHtmlData or Login page.
		/// </summary>
		bool _firstAppearance = true;

		public NewHomeworkPage()
		{
			InitializeComponent();
			// A tap on a row only clears the selection. File actions go through the buttons inside
			// each row, which are bound to their Edu_HomeWorkFile.
			FileListView.ItemTapped += (sender, e) =>
			{
				if (e.Item == null)
				{
					return;
				}

				if (sender is ListView listView)
					listView.SelectedItem = null;
			};
		}
		protected async override void OnAppearing()
		{
			base.OnAppearing();

			// Without a bound homework the entries stay empty and no files are fetched.
			if (BindingContext == null)
				return;
			entDate.Text = GlobalFunctions.PersianDate((this.BindingContext as Edu_HomeWork).HomeWork_Deadline);
			// Only the date part is kept here. For example, a deadline at 14:30 gives MDate at
			// midnight, and the next lines set entTime to "1430".
			this.MDate = (this.BindingContext as Edu_HomeWork).HomeWork_Deadline.Date;
			var _time = (this.BindingContext as Edu_HomeWork).HomeWork_Deadline.ToString("HH:mm");
			_time = _time.Replace(":", "");
			entTime.Text = _time;
			if (_firstAppearance)
			{
				_firstAppearance = false;
				if (Connectivity.NetworkAccess == NetworkAccess.Internet)
				{
					await GetHomeworkFiles();
				}
				else
				{
					DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
				}
			}
		}
		/// <summary>
		/// Reads HomeWork_ID from the bound homework and replaces the list's ItemsSource with the
		/// server result. Failures are handled inside this method, so callers do not see them.
		/// </summary>
		async Task GetHomeworkFiles()
		{
			List<Edu_HomeWorkFile> hwFiles;
			try
			{
				DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
				DependencyService.Get<ILodingPageService>().ShowLoadingPage();
				ApiStudent api = new ApiStudent();

				hwFiles = await api.SelectAllHomeworkFilesAsync((this.BindingContext as Edu_HomeWork).HomeWork_ID.ToString(), Settings.AccessToken);

				// The list assignment is posted to the main thread, so the UI control is updated
				// there.
				Device.BeginInvokeOnMainThread(() =>
				{
					FileListView.ItemsSource = hwFiles;
				});

				DependencyService.Get<ILodingPageService>().HideLoadingPage();

			}
			catch (Exception ex)
			{
				DependencyService.Get<ILodingPageService>().HideLoadingPage();

				// An unauthorized response is detected only by the text "401" appearing in the
				// exception message.
				if ((ex.Message).Contains("401"))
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
		/// Only taps on stackMDate are handled, and other senders return. Existing entry text is
		/// converted from the Persian date to seed the picker; otherwise the picker opens with no
		/// initial date. The chosen date is stored in MDate and shown back as Persian text.
		/// </summary>
		private async void TapDatePicker_Tapped(object sender, EventArgs e)
		{
			Entry entryDate = null;
			if (sender == stackMDate)
			{
				entryDate = entDate;

			}
			if (entryDate == null)
				return;

			if (entryDate.Text != "" && entryDate.Text != null)
			{
				MyDatePicker dp = new MyDatePicker(GlobalFunctions.ConvertPersianDate(entryDate.Text));
				var myDate = await dp.Show();


				if (sender == stackMDate)
				{
					this.MDate = myDate;
				}


				entryDate.Text = GlobalFunctions.PersianDate(myDate);



			}
			else
			{
				MyDatePicker dp = new MyDatePicker(null);
				var myDate = await dp.Show();
				if (sender == stackMDate)
				{
					this.MDate = myDate;
				}


				entryDate.Text = GlobalFunctions.PersianDate(myDate);


			}
		}

		/// <summary>
		/// With MDate null, BtnSave refuses to save until a new date is picked.
		/// </summary>
		private void btnClearMDate_Clicked(object sender, EventArgs e)
		{
			this.MDate = null;
			entDate.Text = "";

		}

		private async void btnSendPic_Clicked(object sender, EventArgs e)
		{
			if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			{
				DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
				return;
			}
			// Files are attached by homework ID, so an unsaved homework, whose ID is 0, cannot
			// receive files.
			if ((this.BindingContext as Edu_HomeWork).HomeWork_ID == 0)
			{
				await DisplayAlert("پیام", "ابتدا تکلیف را ثبت نمایید و سپس اقدام به ارسال فایل نمایید", "تایید");
				return;
			}
			HomeworkFilePhotoUploader uploader = new HomeworkFilePhotoUploader();
			uploader.Homework_ID = (this.BindingContext as Edu_HomeWork).HomeWork_ID;
			// The uploader reports success as a flag, and the list is reloaded only when it is
			// true.
			var success = await uploader.Show();
			if (success)
			{
				try
				{
					await GetHomeworkFiles();
				}
				catch (Exception ex)
				{

					DependencyService.Get<ILodingPageService>().HideLoadingPage();
					DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
				}


			}
		}

		/// <summary>
		/// Picks a file, checks its extension, and uploads it with UploadFile2, which returns a
		/// stored path string. It then registers an Edu_HomeWorkFile row that points to that path
		/// and reloads the list.
		/// </summary>
		private async void btnPick_Clicked(object sender, EventArgs e)
		{
			if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			{
				DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
				return;
			}
			if ((this.BindingContext as Edu_HomeWork).HomeWork_ID == 0)
			{
				await DisplayAlert("پیام", "ابتدا تکلیف را ثبت نمایید و سپس اقدام به ارسال فایل نمایید", "تایید");
				return;
			}
			try
			{

				DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
				DependencyService.Get<ILodingPageService>().ShowLoadingPage();

				var result = await Xamarin.Essentials.FilePicker.PickAsync();
				if (result == null)
				{
					DependencyService.Get<ILodingPageService>().HideLoadingPage();


					return;

				}
				// The extension keeps its dot and is lower-cased before the lookup, so
				// "Report.PDF" gives ".pdf".
				var ext = System.IO.Path.GetExtension(result.FileName).ToLower();
				if (!GlobalFunctions.AllowedMessageFileExtension.Contains(ext))
				{
					DependencyService.Get<ILodingPageService>().HideLoadingPage();
					DependencyService.Get<IMessage>().LongTime("این فایل با این پسوند مجاز نمی باشد");
					return;
				}

				ApiBase apiB = new ApiBase();

				var msg = await apiB.UploadFile2(result, Settings.AccessToken);
				// An empty or null result means no path came back. The overlay is then hidden
				// below and no row is created.
				if (!string.IsNullOrEmpty(msg))
				{

					ApiTeacher apiT = new ApiTeacher();
					HttpResponseMessage response;

					// ID 0 marks a new row. The name is a fixed label, and the path is the one
					// returned by the upload.
					Edu_HomeWorkFile _hf = new Edu_HomeWorkFile()
					{
						HomeWorkFile_ID = 0,
						HomeWorkFile_HomeWork_Ref = (this.BindingContext as Edu_HomeWork).HomeWork_ID,
						HomeWorkFile_Name = "فایل",
						HomeWorkFile_Path = msg,
					};

					response = await apiT.InsertHomeworkFileAsync(_hf, Settings.AccessToken);

					DependencyService.Get<ILodingPageService>().HideLoadingPage();
					if (response.IsSuccessStatusCode)
					{
						await GetHomeworkFiles();

						await DisplayAlert("پیام", "فایل با موفقیت ثبت شد", "تایید");
					}

					else
					{
						DependencyService.Get<ILodingPageService>().HideLoadingPage();
						string msgr = response.Content.ReadAsStringAsync().Result;

						// The body may arrive as a quoted JSON string. Removing backslashes and
						// the outer quotes turns "\"text\"" into text for the alert.
						msgr = msgr.Replace("\\", "").Trim(new Char[] { '"' });

						await DisplayAlert("پیام", msgr, "تایید");

					}
				}

				DependencyService.Get<ILodingPageService>().HideLoadingPage();
			}
			catch (Exception)
			{
				DependencyService.Get<ILodingPageService>().HideLoadingPage();
				DependencyService.Get<IMessage>().ShortTime("خطا در انتخاب فایل رخ داده است");
			}
		}


		private async void BtnShowFile_Clicked(object sender, EventArgs e)
		{
			if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			{
				DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
				return;
			}

			var myFile = (sender as Button).BindingContext as Edu_HomeWorkFile;

			// The Edu_HomeWorkFile comes from the tapped row's button binding, and its stored path
			// and MIME type decide the HTML.
			var html = htmlFileView(myFile.HomeWorkFile_Path, myFile.HomeWorkFile_MimeType);
			await Navigation.PushAsync(new ViewHtmlData(myFile.HomeWorkFile_Name, html));


		}
		private async void BtnDelFile_Clicked(object sender, EventArgs e)
		{
			if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			{
				DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
				return;
			}

			if (!await DisplayAlert("اخطار", "آیا این فایل حذف شود؟", "بله", "خیر"))
				return;
			try
			{
				DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
				DependencyService.Get<ILodingPageService>().ShowLoadingPage();

				ApiTeacher api = new ApiTeacher();
				// CommandParameter carries the file ID. Parsing it to long means a non-numeric
				// value throws and ends in the catch below.
				var hwfile_ID = long.Parse((sender as Button).CommandParameter.ToString());
				var result = await api.DeleteHomeworkFileAsync(hwfile_ID.ToString(), Settings.AccessToken);
				DependencyService.Get<ILodingPageService>().HideLoadingPage();
				// The API returns "1" on success, and any other string is shown to the user as it
				// is.
				if (result == "1")
				{
					await GetHomeworkFiles();
				}
				else
				{
					await DisplayAlert("پیام", result, "تایید");
				}
			}
			catch (Exception ex)
			{

				DependencyService.Get<ILodingPageService>().HideLoadingPage();
				DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
			}
		}
		/// <summary>
		/// Pops the navigation stack, while BtnClose pops a modal, so each works for one way of
		/// presenting the page.
		/// </summary>
		private async void Handle_Clicked_1(object sender, System.EventArgs e)
		{
			await Navigation.PopAsync();
		}

		private async void BtnSave_Clicked(object sender, EventArgs e)
		{
			if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			{
				DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
				return;
			}

			// Checks run in order (date, time, text), and the first missing one stops the save
			// with its own alert.
			if (!this.MDate.HasValue)
			{

				await DisplayAlert("خطا", "لطفا تاریخ مهلت ارسال را انتخاب نمایید", "تایید");
				return;
			}
			if (entTime.Text == "")
			{

				await DisplayAlert("خطا", "لطفا ساعت مهلت ارسال را وارد نمایید", "تایید");
				return;
			}
			if (entHomework.Text == "")
			{

				await DisplayAlert("خطا", "لطفا متن تکلیف را وارد نمایید", "تایید");
				return;
			}
			DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());

			try
			{

				DependencyService.Get<ILodingPageService>().ShowLoadingPage();

				ApiUsers apiU = new ApiUsers();
				// The homework module is looked up for the company, and a value of "0" blocks
				// saving.
				var modules = await apiU.SelectModulesAsync(Settings.Company_ID, Settings.AccessToken);
				if (modules.Homework == "0")
				{
					DependencyService.Get<ILodingPageService>().HideLoadingPage();
					await DisplayAlert("خطا", "متاسفانه ماژول تکالیف فعال نمی باشد", "تایید");
					return;
				}
				// The hour is read from the first two characters and the minute from characters 3
				// and 4, so "09:30" gives 9 and 30. Text of any other shape throws and goes to the
				// catch.
				var h = int.Parse(entTime.Text.Substring(0, 2));
				var m = int.Parse(entTime.Text.Substring(3, 2));
				ApiBase api = new ApiBase();
				ApiTeacher apiT = new ApiTeacher();
				HttpResponseMessage result;
				(this.BindingContext as Edu_HomeWork).HomeWork_HomeWork = entHomework.Text;
				(this.BindingContext as Edu_HomeWork).HomeWork_Deadline = this.MDate.Value.AddHours(h).AddMinutes(m);
				(this.BindingContext as Edu_HomeWork).HomeWork_Teacher_Ref = long.Parse(Settings.Customer_ID);
				(this.BindingContext as Edu_HomeWork).HomeWork_RegDate = DateTime.Now;
				// A new homework, with ID 0, is inserted, and the response body is its new ID.
				// That ID is unquoted, parsed and stored, which enables file uploads. An existing
				// homework is updated instead, where "1" means success.
				if ((this.BindingContext as Edu_HomeWork).HomeWork_ID == 0)
				{
					result = await apiT.InsertHomeworkAsync(this.BindingContext as Edu_HomeWork, Settings.AccessToken);
					if (result.IsSuccessStatusCode)
					{
						string msg = result.Content.ReadAsStringAsync().Result;

						msg = msg.Replace("\\", "").Trim(new Char[] { '"' });
						(this.BindingContext as Edu_HomeWork).HomeWork_ID = long.Parse(msg);
						DependencyService.Get<ILodingPageService>().HideLoadingPage();

						await DisplayAlert("پیام", "تکلیف با موفقیت ثبت شد", "تایید");
					}

					else
					{
						DependencyService.Get<ILodingPageService>().HideLoadingPage();
						await DisplayAlert("پیام", "متاسفانه تکلیف ثبت نشد", "تایید");
					}
				}
				else
				{
					var myresult = await apiT.UpdateHomeworkAsync(this.BindingContext as Edu_HomeWork, Settings.AccessToken);
					if (myresult == "1")
					{
						DependencyService.Get<ILodingPageService>().HideLoadingPage();

						await DisplayAlert("پیام", "تکلیف با موفقیت اصلاح شد", "تایید");
					}
					else
					{
						DependencyService.Get<ILodingPageService>().HideLoadingPage();
						await DisplayAlert("پیام", myresult, "تایید");

					}
				}


				DependencyService.Get<ILodingPageService>().HideLoadingPage();
			}
			catch (Exception ex)
			{

				DependencyService.Get<ILodingPageService>().HideLoadingPage();
				// On "401" the user goes to Login; any other error is shown as a long toast with
				// the exception message.
				if (!(ex.Message).Contains("401"))
				{
					DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);


				}
				else
				{
					await Navigation.PushAsync(new Login());
				}
			}

		}

		private async void BtnClose_Clicked(object sender, EventArgs e)
		{
			await Navigation.PopModalAsync();
		}

		/// <summary>
		/// Builds the page shown by ViewHtmlData, with the HTML-encoded file URL Web_URL +
		/// "/Files/" + fileName. The element is chosen by the first substring found in mimeType,
		/// checked in the order video, audio, image, text, and anything else becomes a download
		/// link. For example, "image/png" gives an img tag and "text/plain" an iframe.
		/// </summary>
		public string htmlFileView(string fileName, string mimeType)
		{
			var uri = WebUtility.HtmlEncode(Settings.Web_URL + "/" + "Files/" + fileName);
			var type = WebUtility.HtmlEncode(mimeType);

			string html = @"<html xmlns =""http://www.w3.org/1999/xhtml""> <head><style> .container { width: 90%; margin: auto; text-align: center;} </style> </head><body><div class=""container"" > ";

			if (mimeType.Contains("video"))
			{
				html = html + @"<video width=""320"" height=""240"" controls><source src = """ + uri + @""" type=""" + type + @"""> مرورگر شما از ویدئو پشتیبانی نمی کند.</video>";

			}
			else if (mimeType.Contains("audio"))
			{
				html = html + @"<audio controls><source src=""" + uri + @""" type=""" + type + @"""> مرورگر شما از صوت پشتیبانی نمی کند.</audio>";
			}
			else if (mimeType.Contains("image"))
			{
				html = html + @"<img src=""" + uri + @""" style=""width:100%;"" alt = """" />";
			}
			else if (mimeType.Contains("text"))
			{
				html = html + @"<iframe src=""" + uri + @""" style=""width: 100%;""></iframe>";
			}
			else
			{
				html = html + @"<a href=""" + uri + @"""> دانلود </a>";
			}

			html += @"</div></body></html>";
			return html;
		}

	}
}
