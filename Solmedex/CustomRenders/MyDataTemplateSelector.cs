/*
 * Picks a chat cell template for each list item based on the message's IsIncoming flag.
 */
using Solmedex.Model.Tables;
using Xamarin.Forms;

namespace Solmedex.CustomRenders
{
    public class MyDataTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate incomingDataTemplate;
        private readonly DataTemplate outgoingDataTemplate;

        /// <summary>
        /// Both templates are built once here and reused for every item instead of being created on
        /// each call.
        /// </summary>
        public MyDataTemplateSelector()
        {
            incomingDataTemplate = new DataTemplate(typeof(IncomingViewCell));
            outgoingDataTemplate = new DataTemplate(typeof(OutgoingViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            Req_RequestComment message = item as Req_RequestComment;
            // Items that are not Req_RequestComment get null, so no template is chosen for them.
            if (message == null)
                return null;
            return message.IsIncoming ? incomingDataTemplate : outgoingDataTemplate;
        }
    }
}
