/*
 * Comment row on a request; a comment with no user id is treated as the viewer's own, and that one
 * test drives both the name shown and the direction.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Req_RequestComment
    {
        public long RequestComment_ID { get; set; }
        public long RequestComment_Request_Ref { get; set; }
        public long? RequestComment_User_Ref { get; set; }
        public DateTime RequestComment_Date { get; set; }
        public string RequestComment_Body { get; set; }
        public string RequestComment_File { get; set; }

        public string User_FName { get; set; }
        public string User_LName { get; set; }
        public string User_FullName
        {
            get
            {
                // With a user id the name is the first and last name joined by a space; without
                // one a fixed label is returned instead.
                if (RequestComment_User_Ref.HasValue)
                {
                    return User_FName + " " + User_LName;
                }
                else
                {
                    return "من";
                }
            }
        }
        public bool IsIncoming
        {
            get
            {
                // Uses the same test as User_FullName, so incoming comments are exactly those that
                // show a user's name.
                return RequestComment_User_Ref.HasValue;
            }
        }
        public string UserImage
        {
            get
            {
                // Every comment returns the same image name, whoever wrote it.
                return "Avatar.png";
            }
        }
    }
}
