/*
 * Lets a teacher pick an exam session of the class bound to the page and enter each student's
 * scores for it. On first appearance the sessions are loaded into the picker and the first is
 * selected. Selecting a session (Handle_SelectedIndexChanged) loads the exam's score columns, the
 * class registrations and the saved scores, and joins them into one MyScoreModel row per student.
 * Typing in an entry checks the value against the column's top score, stores it and recomputes
 * that student's type 1 and type 2 columns. Saving posts all rows as one JSON array, and deleting
 * reloads the grid; ModelList is the state these handlers share, replaced on each load.
 */
using Solmedex.Model;
using Solmedex.Model.Tables;
using Solmedex.Model.Views;
using Solmedex.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterScorePage : ContentPage
    {
        /// <summary>
        /// null until GetClassStudents first runs; each load builds a new collection and sets it as
        /// the list's ItemsSource.
        /// </summary>
        public ObservableCollection<MyScoreModel> ModelList { get; private set; }

        /// <summary>
        /// Keeps the exam sessions from being fetched again each time the page reappears, such as
        /// after returning from a pushed page.
        /// </summary>
        bool _firstAppearance = true;
        public EnterScorePage()
        {
            InitializeComponent();

            // Clears the selection right after a tap so rows do not stay highlighted and the same
            // row can be tapped again.
            ScoresListView.ItemTapped += (sender, e) => {
                if (e.Item == null)
                    return;
                var listView = sender as ListView;
                if (listView != null)
                    listView.SelectedItem = null;
            };
        }

        /// <summary>
        /// The flag is cleared before the await, so an appearance during the load does not start a
        /// second one.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_firstAppearance)
            {
                _firstAppearance = false;
                await GetExams();
            }
        }

        /// <summary>
        /// A negative index means nothing is selected, so no load is made then; the class id comes
        /// from the BindingContext, which must be a Classes.
        /// </summary>
        async void Handle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pickerExams.SelectedIndex >= 0)
            {
                await GetClassStudents(((Classes)BindingContext).Class_ID.ToString());
            }
        }

        /// <summary>
        /// Fetches the class's exam sessions into the picker and selects the first one; an empty
        /// list leaves the picker unselected and the score list as it was.
        /// </summary>
        private async Task GetExams()
        {
            try
            {
                //Loading Page
                DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiTeacher api = new ApiTeacher();
                var list = await api.SelectAllExamSessionAsync(((Classes)BindingContext).Class_ID.ToString(), "2",
                    Helpers.Settings.AccessToken);
                pickerExams.ItemsSource = list;

                //Hide Loading
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                // The selection is made after the loading page is hidden; the selection change
                // leads to GetClassStudents, which shows the loading page again.
                if (list.Count > 0)
                {
                    pickerExams.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure hides the loading page first; a message containing 401 opens the
                // Login page, any other error shows a toast.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                if (ex.Message.Contains("401"))
                {
                    await Navigation.PushAsync(new Login());
                    return;
                }
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                    return;
                }
            }
        }

        /// <summary>
        /// Builds the score grid: for each registration it makes one Scores item per exam score
        /// column, filled from the column definition and from the matching saved score if there is
        /// one. Example: 3 students and 4 columns give 3 rows of 4 items, with 12 lookups into
        /// ScoreList.
        /// </summary>
        private async Task GetClassStudents(string clsID)
        {
            try
            {
                // Both ids come from the selected session, so one must be selected; a null
                // SelectedItem throws here and ends in the catch below.
                string ExamID = ((Edu_ExamSession)pickerExams.SelectedItem).ExamSession_Exam_Ref.ToString();
                string examSessionId = ((Edu_ExamSession)pickerExams.SelectedItem).ExamSession_ID.ToString();
                //Loading Page
                DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                ApiTeacher api = new ApiTeacher();
                // The three requests run one after another: columns by exam, students by class,
                // saved scores by session.
                var ExamScoreList = await api.SelectAllEdu_ExamScoreAsync(ExamID, Helpers.Settings.AccessToken);
                var StudentsList = await api.SelectAllRegistrationAsync(clsID, Helpers.Settings.AccessToken);
                var ScoreList = await api.SelectAllEdu_ScoreAsync(examSessionId, Helpers.Settings.AccessToken);
                ModelList = new ObservableCollection<MyScoreModel>();
                foreach (var student in StudentsList)
                {
                    var scrList = new List<Scores>();
                    foreach (var examScore in ExamScoreList)
                    {
                        var myScore = new Scores();
                        myScore.ExamScore_TopOfScore = examScore.ExamScore_TopOfScore;
                        myScore.ExamScore_CalcParam = examScore.ExamScore_CalcParam;
                        myScore.ExamScore_Formula = examScore.ExamScore_Formula;
                        myScore.ExamScore_FormulaDesc = examScore.ExamScore_FormulaDesc;
                        myScore.ExamScore_Order = examScore.ExamScore_Order;
                        myScore.ExamScore_Name = examScore.ExamScore_Name;
                        myScore.ExamScore_LName = examScore.ExamScore_LName;
                        myScore.Score_Exam_Ref = examScore.ExamScore_Exam_Ref;
                        myScore.Score_ExamScore_Ref = examScore.ExamScore_ID;
                        myScore.Score_Registration_Ref = student.Registration_ID;
                        myScore.ExamScore_Type = examScore.ExamScore_Type;
                        myScore.ExamScore_FinalScore = examScore.ExamScore_FinalScore;
                        // A saved score must match both registration and column id; when there is
                        // none the item gets Score_ID 0 and score 0, which is what saving then
                        // sends for it.
                        var tmp = ScoreList.FirstOrDefault(x => x.Score_Registration_Ref == student.Registration_ID
                        && x.Score_ExamScore_Ref == examScore.ExamScore_ID);
                        if (tmp != null)
                        {
                            myScore.Score_ID = tmp.Score_ID;
                            myScore.Score_Score = tmp.Score_Score;
                            scrList.Add(myScore);
                        }
                        else
                        {
                            myScore.Score_ID = 0;
                            myScore.Score_Score = 0;
                            scrList.Add(myScore);
                        }
                    }
                    // The row wraps the list of score items, and the rest of the page enumerates a
                    // row directly with foreach.
                    var rItem = new MyScoreModel(scrList);

                    rItem.Registration_ID = student.Registration_ID;
                    rItem.Student_Code = student.Student_Code;
                    rItem.Student_NCode = student.Student_NCode;
                    rItem.Student_FName = student.Student_FName;
                    rItem.Student_LName = student.Student_LName;
                    rItem.Student_Picture = student.Student_Picture;

                    ModelList.Add(rItem);
                }

                // Assigns the new rows on the main thread, where UI elements must be updated.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ScoresListView.ItemsSource = ModelList;
                });

                //Hide Loading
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
                else
                {
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                    return;
                }
            }
        }

        /// <summary>
        /// Returns false when no rows are loaded and true otherwise.
        /// </summary>
        bool CheckScores()
        {
            bool result = true;
            if (ModelList == null || ModelList.Count == 0)
                return false;

            foreach (MyScoreModel mI in ModelList)
                foreach (Scores sI in mI)
                {
                    var item = new Scores()
                    {
                        Score_ID = sI.Score_ID,
                        Score_Registration_Ref = sI.Score_Registration_Ref,
                        Score_Exam_Ref = sI.Score_Exam_Ref,
                        Score_ExamScore_Ref = sI.Score_ExamScore_Ref,
                        Score_Score = sI.Score_Score,
                        ExamScore_Type = sI.ExamScore_Type,
                        ExamScore_FinalScore = sI.ExamScore_FinalScore,

                    };

                }
            return result;
        }

        /// <summary>
        /// Runs on every text change of a score entry: parses the text, checks it against the
        /// column's top score, stores it and recomputes the student's derived columns. Empty text
        /// returns at once, so clearing an entry keeps the previous score.
        /// </summary>
        async void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            string score = ((Entry)sender).Text;
            if (score == "")
                return;
            else
            {
                // A slash is accepted as the decimal separator and turned into a dot before
                // parsing with the invariant culture, so "12/5" is read as 12.5.
                score = score.Replace("/", ".");
            }
            double val = 0;
            if (!double.TryParse(score, System.Globalization.NumberStyles.Any,
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out val))
            {
                // Unparsable text leaves the stored score unchanged and only shows an alert that
                // includes the text entered.
                await DisplayAlert("خطا", "نمره را صحیح وارد نمایید" + ((Entry)sender).Text, "تایید");
                return;
            }
            // The entry's binding context is the Scores item it edits; without one nothing is
            // stored.
            var item = (Scores)((Entry)sender).BindingContext;
            if (item == null)
                return;
            // A value above ExamScore_TopOfScore is rejected and the entry reset to "0"; e.g. with
            // a top of 20, typing 25 shows an alert, and setting the text to "0" raises this
            // handler again, which stores 0.
            if (val > item.ExamScore_TopOfScore)
            {
                val = 0;
                await DisplayAlert("خطا", "سقف نمره رعایت نشده است", "تایید");
                ((Entry)sender).Text = "0";
                return;
            }
            item.Score_Score = val;


            // Type 0 columns of the student's row are summed and counted, then each type 1 column
            // gets the sum and each type 2 column the average. Example: type 0 scores 15, 18 and 0
            // give sum 33 and count 3, so type 1 becomes 33 and type 2 becomes 11.
            var regList = ModelList.Where(x => x.Registration_ID == item.Score_Registration_Ref).ToList();
            if (regList != null)
            {
                Double tmpSum = 0;
                int cnt = 0;
                foreach (var reg in regList)
                {
                    foreach (var scr in reg)
                    {
                        if (scr.ExamScore_Type == 0)
                        {
                            tmpSum += scr.Score_Score;
                            cnt++;
                        }
                    }

                    foreach (var scr in reg)
                    {
                        if (scr.ExamScore_Type == 1)
                        {
                            scr.Score_Score = tmpSum;
                            // Writes the same value through the first row with this registration
                            // id, which is the row being iterated when registration ids are
                            // unique.
                            ModelList.FirstOrDefault(x => x.Registration_ID == item.Score_Registration_Ref).FirstOrDefault(s => s.Score_ExamScore_Ref == scr.Score_ExamScore_Ref).Score_Score = tmpSum;
                        }

                        if (scr.ExamScore_Type == 2)
                        {

                            // With no type 0 columns or a sum of 0, the average is set to 0
                            // instead of dividing.
                            if (tmpSum > 0 && cnt > 0)
                            {
                                scr.Score_Score = tmpSum / cnt;
                                ModelList.FirstOrDefault(x => x.Registration_ID == item.Score_Registration_Ref).FirstOrDefault(s => s.Score_ExamScore_Ref == scr.Score_ExamScore_Ref).Score_Score = scr.Score_Score;
                            }
                            else
                            {
                                scr.Score_Score = 0;
                                ModelList.FirstOrDefault(x => x.Registration_ID == item.Score_Registration_Ref).FirstOrDefault(s => s.Score_ExamScore_Ref == scr.Score_ExamScore_Ref).Score_Score = scr.Score_Score;
                            }
                        }
                    }
                };

            }
        }

        /// <summary>
        /// Saves all scores for the selected session: checks for internet, asks for confirmation,
        /// flattens every row into one list and posts it as a JSON array; the server's reply text
        /// is shown on success and on failure.
        /// </summary>
        async void btnSave_clicked(object sender, EventArgs e)
        {
            // Without internet nothing is sent and no confirmation is asked.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                return;
            }

            if (await DisplayAlert("اخطار", "آیا مطمئن هستید؟", "بله", "خیر"))
            {
                try
                {
                    //Loading Page
                    DependencyService.Get<ILodingPageService>().InitLoadingPage(new LoadingIndicatorPage1());
                    DependencyService.Get<ILodingPageService>().ShowLoadingPage();
                    ApiTeacher api = new ApiTeacher();
                    // Each item is copied into a new Scores holding the score fields plus the
                    // selected session id; the other column definition fields keep their defaults.
                    var list = new List<Scores>();
                    foreach (var item in ModelList)
                    {
                        foreach (var scr in item)
                        {
                            var myScr = new Scores()
                            {
                                Score_ID = scr.Score_ID,
                                Score_Registration_Ref = scr.Score_Registration_Ref,
                                Score_Exam_Ref = scr.Score_Exam_Ref,
                                Score_ExamScore_Ref = scr.Score_ExamScore_Ref,
                                Score_Score = scr.Score_Score,
                                ExamScore_Type = scr.ExamScore_Type,
                                ExamScore_FinalScore = scr.ExamScore_FinalScore,

                                Score_ExamSession_Ref = ((Edu_ExamSession)pickerExams.SelectedItem).ExamSession_ID
                            };

                            list.Add(myScr);
                        }
                    }


                    // Serializes the flat list with Json.NET; two students with 4 columns each
                    // give an array of 8 objects.
                    var jArray = Newtonsoft.Json.Linq.JArray.FromObject(list).ToString();

                    var result = await api.SaveScoresAsync(jArray, Helpers.Settings.AccessToken);

                    //Hide Loading
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    if (result.IsSuccessStatusCode)
                    {
                        // The body is read as text, backslashes removed and surrounding double
                        // quotes trimmed, so a JSON string reply shows as plain text.
                        var message = result.Content.ReadAsStringAsync().Result;
                        message = message.Replace("\\", "").Trim(new Char[] { '"' });
                        await DisplayAlert("پیام", message, "تایید");
                    }
                    else
                    {
                        var message = result.Content.ReadAsStringAsync().Result;
                        message = message.Replace("\\", "").Trim(new Char[] { '"' });
                        await DisplayAlert("خطا", message, "تایید");
                    }

                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();

                    if (ex.Message.Contains("401"))
                    {
                        await Navigation.PushAsync(new Login());
                        return;
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Asks the server to delete the scores for the class and the selected session's exam; a
        /// reply of "1" reloads the grid, any other reply is shown as is. A missing selection
        /// throws inside the try and ends in the catch.
        /// </summary>
        async void btnDelete_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("اخطار", "آیا مطمئن هستید؟", "بله", "خیر"))
            {
                try
                {
                    ApiTeacher api = new ApiTeacher();
                    var result = await api.DeleteScoresAsync(((Classes)BindingContext).Class_ID.ToString(),
                        ((Edu_ExamSession)pickerExams.SelectedItem).ExamSession_Exam_Ref.ToString(), Helpers.Settings.AccessToken);
                    if (result == "1")
                        await GetClassStudents(((Classes)BindingContext).Class_ID.ToString());
                    else
                        await DisplayAlert("پیام", result, "تایید");
                }
                catch (Exception ex)
                {
                    // A message containing 401 opens Login; other errors show a toast.
                    if (ex.Message.Contains("401"))
                        await Navigation.PushAsync(new Login());
                    else
                        DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است");
                }
            }
        }

        /// <summary>
        /// Opens the session editor with id 0 for a new session; when it reports a save, the
        /// sessions are fetched again and the first one is selected.
        /// </summary>
        private async void btnAddSession_Clicked(object sender, EventArgs e)
        {
            var view = new Solmedex.Views.ManageExamSession(((Classes)BindingContext).Class_ID,
                ((Classes)BindingContext).Class_Department_Ref, 0);
            bool isSaved = await view.Show();
            if (isSaved)
                await GetExams();
        }

        /// <summary>
        /// Needs a selected session; its id is passed to the same editor to change it, and a save
        /// reloads the session list.
        /// </summary>
        private async void btnEditSession_Clicked(object sender, EventArgs e)
        {
            if (pickerExams.SelectedItem == null)
                return;
            long sessionID = ((Edu_ExamSession)pickerExams.SelectedItem).ExamSession_ID;
            var view = new Solmedex.Views.ManageExamSession(((Classes)BindingContext).Class_ID,
                ((Classes)BindingContext).Class_Department_Ref, sessionID);
            bool isSaved = await view.Show();
            if (isSaved)
                await GetExams();
        }
    }
}
