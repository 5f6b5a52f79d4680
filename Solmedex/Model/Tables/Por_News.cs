/*
 * Holds one news item with Title, OverTitle, Body and Description plus their L-prefixed
 * counterparts, meta fields, visibility flags, a visitor counter, an order key and two dates. The
 * trailing NewsType_Name and NewsType_LName repeat Por_NewsType's name fields, and a Color string
 * sits with them, so one object can carry the type's labels alongside News_NewsType_Ref.
 */
namespace Solmedex.Model.Tables
{
    using System;

    public class Por_News
    {
        public long News_ID { get; set; }
        public long News_Company_Ref { get; set; }
        public long? News_Branch_Ref { get; set; }
        public long News_NewsType_Ref { get; set; }
        public string News_OverTitle { get; set; }
        public string News_Title { get; set; }
        public string News_Picture { get; set; }
        public string News_Body { get; set; }
        public DateTime News_Date { get; set; }
        public bool News_Confirmed { get; set; }
        public bool News_ShowWebsite { get; set; }
        public bool News_ShowStudent { get; set; }
        public bool News_ShowTeacher { get; set; }
        public string News_Description { get; set; }
        /// <summary>
        /// The visitor count is an int, capped at 2,147,483,647, while News_Order below is a long.
        /// </summary>
        public int News_Visitors { get; set; }
        public string News_MetaDescription { get; set; }
        public string News_MetaKeyword { get; set; }
        public long News_Order { get; set; }
        public string News_LTitle { get; set; }
        public string News_LBody { get; set; }
        public string News_LOverTitle { get; set; }
        public string News_LDescription { get; set; }
        public string News_MetaTags { get; set; }
        public string News_UrlTitle { get; set; }
        /// <summary>
        /// Non-nullable, so an item that has never been updated still holds a value:
        /// DateTime.MinValue unless it is assigned.
        /// </summary>
        public DateTime News_UpdateDate { get; set; }

        /// <summary>
        /// Filled separately from News_NewsType_Ref. This class does not check that the two match.
        /// </summary>
        public string NewsType_Name { get; set; }
        public string NewsType_LName { get; set; }
        public string Color { get; set; }
    }
}
