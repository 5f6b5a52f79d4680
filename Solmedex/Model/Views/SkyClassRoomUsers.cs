/*
 * Joins an online-room user account, that user's membership in an online class and the class's
 * settings, plus a student code and customer phone numbers, in one flat object with no behaviour.
 * OnlineClassUser_SkyUser_Ref and OnlineClassUser_OnlineClass_Ref are separate members from
 * SkyUser_ID and OnlineClass_ID, so nothing here keeps them equal. Limits and usage totals are
 * int? and read null when absent, while status, gender, max users and access are non-nullable ints
 * that read 0 when unset.
 */
using System;

namespace Solmedex.Model.Views
{
    public class SkyClassRoomUsers
    {
        public int ShyUser_Gender { get; set; }
        public int ShyUser_Status { get; set; }
        public int? ShyUser_Time_Limit { get; set; }
        public int? SkyUser_Time_Usage { get; set; }
        public int? SkyUser_Time_Total { get; set; }
        public int OnlineClass_Status { get; set; }
        public int OnlineClass_MaxUsers { get; set; }
        public int? OnlineClass_SessionDuration { get; set; }
        public int? OnlineClass_TimeLimit { get; set; }

        /// <summary>
        /// Only the expiry and update times are nullable; SkyUser_Create_Time and
        /// OnlineClass_CreateTime read DateTime.MinValue if never assigned.
        /// </summary>
        public DateTime? SkyUser_Expiry_Date { get; set; }
        public DateTime SkyUser_Create_Time { get; set; }
        public DateTime? SkyUser_Update_Time { get; set; }
        public DateTime OnlineClass_CreateTime { get; set; }

        public bool ShyUser_Is_Public { get; set; }
        public bool OnlineClass_GuestLogin { get; set; }
        public bool OnlineClass_OpLoginFirst { get; set; }

        public long SkyUser_ID { get; set; }
        public long SkyUser_Customer_Ref { get; set; }
        public long SkyUser_User_ID { get; set; }

        public long OnlineClassUser_ID { get; set; }
        public long OnlineClassUser_SkyUser_Ref { get; set; }
        public long OnlineClassUser_OnlineClass_Ref { get; set; }

        public long OnlineClass_ID { get; set; }
        public long OnlineClass_Class_Ref { get; set; }
        public long OnlineClass_SkyRoom_ID { get; set; }

        public string SkyUser_Username { get; set; }
        public string ShyUser_NickName { get; set; }
        public string ShyUser_FName { get; set; }
        public string ShyUser_LName { get; set; }
        public string ShyUser_Email { get; set; }
        public string SkyUser_Password { get; set; }
        public string SkyUser_SkyCustomerNo { get; set; }

        public string OnlineClass_Title { get; set; }
        public string OnlineClass_Name { get; set; }
        public string OnlineClass_Url { get; set; }
        public string OnlineClass_Description { get; set; }
        public string Student_Code { get; set; }
        public int OnlineClassUser_Access { get; set; }
        /// <summary>
        /// Nullable, so an online class may carry no server reference.
        /// </summary>
        public long? OnlineClass_OnlineServer_Ref { get; set; }
        public string Customer_Phone { get; set; }
        public string Customer_Mobile { get; set; }
        public string Customer_FatherPhone { get; set; }
        public string Customer_MotherMobile { get; set; }

        public SkyClassRoomUsers()
        {
        }
    }
}
