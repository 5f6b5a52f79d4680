/*
 * Builds a three-tab messaging screen with inbox, sent and trash pages, and keeps each tab's badge
 * showing a message count. The trash page is created first and handed to the inbox and sent pages.
 * Each time the screen appears and the device has internet access, three count requests are made
 * in sequence. The results go into each page's ItemsCount and straight into its badge text. Errors
 * whose message contains "401" are not shown; any other error appears as a long toast.
 */
using Plugin.Badge.Abstractions;
using Solmedex.Helpers;
using Solmedex.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solmedex.Messaging
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessaginPageTab : TabbedPage
    {
        #region Fields
        /// <summary>
        /// Counts from the latest successful fetch; they stay zero until one succeeds.
        /// </summary>
        int inboxCount, sentCount, trashCount;
        InboxPage inboxPage;
        SentPage sentPage;
        TrashPage trashPage;
        #endregion
        #region Constructors
        public MessaginPageTab()
        {
            InitializeComponent();

            // Trash must exist before the other two pages because their constructors take it.
            trashPage = new TrashPage();
            inboxPage = new InboxPage(trashPage);
            sentPage = new SentPage(trashPage);

            // Each badge is bound to an ItemsCount path, and OnAppearing also sets the badge text
            // directly.
            inboxPage.SetBinding(TabBadge.BadgeTextProperty, new Binding("ItemsCount"));
            sentPage.SetBinding(TabBadge.BadgeTextProperty, new Binding("ItemsCount"));
            trashPage.SetBinding(TabBadge.BadgeTextProperty, new Binding("ItemsCount"));

            // The order of these adds sets the tab order: inbox, sent, then trash.
            Children.Add(inboxPage);
            Children.Add(sentPage);
            Children.Add(trashPage);

            // Places the tab bar at the bottom of the screen on Android only.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Copies the selected tab's title onto the container; the null check covers the moments
        /// when no tab is selected.
        /// </summary>
        void Handle_CurrentPageChanged(object sender, EventArgs e)
        {
            if (CurrentPage != null)
                Title = CurrentPage.Title;
        }
        
        /// <summary>
        /// Because this is async void, no caller can catch its exceptions, so all failures are
        /// handled in the catch block below.
        /// </summary>
        protected async override void OnAppearing()
        {

            base.OnAppearing();
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    ApiUsers apiConnection = new ApiUsers();

                    // The second argument picks the folder ("1", "2", "3"); the inbox call passes
                    // "0" as the fifth argument where the others pass the text "null".
                    inboxCount = await apiConnection.SelectUserMessagesCountAsync(Settings.User_ID, "1", Settings.Company_ID, "0", "0", Settings.AccessToken);
                    

                    sentCount = await apiConnection.SelectUserMessagesCountAsync(Settings.User_ID, "2", Settings.Company_ID, "0", "null", Settings.AccessToken);

                    trashCount = await apiConnection.SelectUserMessagesCountAsync(Settings.User_ID, "3", Settings.Company_ID, "0", "null", Settings.AccessToken);
                    

                    // Pages and badges are only updated after all three calls return, so one
                    // failed call leaves every tab at its previous value.
                    inboxPage.ItemsCount = inboxCount;
                    sentPage.ItemsCount = sentCount;
                    trashPage.ItemsCount = trashCount;

                    TabBadge.SetBadgeText(inboxPage, inboxCount.ToString());
                    TabBadge.SetBadgeText(sentPage, sentCount.ToString());
                    TabBadge.SetBadgeText(trashPage, trashCount.ToString());

                }
                else
                {
                    DependencyService.Get<IMessage>().ShortTime("اینترنت شما قطع است");
                }
            }
            catch (Exception ex)
            {
                // Messages containing "401" are skipped silently; other errors show a long toast
                // with the exception text appended.
                if (!ex.Message.Contains("401"))
                    DependencyService.Get<IMessage>().LongTime("متاسفانه خطایی رخ داده است" + ex.Message);
            }
        }
        #endregion
    }
}
