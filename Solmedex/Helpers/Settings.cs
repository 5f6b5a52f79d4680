/*
 * Wraps the platform key-value settings store in static properties, so login data, ids and display
 * options persist between app runs; the password alone is kept in the device's secure storage. Every
 * getter reads the store again and every setter writes straight through; this class caches nothing.
 * Each key is the property's own name through nameof, so renaming a property leaves the stored value
 * under the old key, where it is no longer read.
 * Text values default to empty, while id and flag values default to the string "0", which is also
 * what logout writes back to the id keys.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using Xamarin.Essentials;

namespace Solmedex.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The store is resolved through CrossSettings.Current on every access and is not kept in a
        /// field.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        public static string Username
        {
            get
            {
                // A key that was never written reads as an empty string.
                return AppSettings.GetValueOrDefault(nameof(Username), string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Username), value);
            }
        }

        /// <summary>
        /// Kept in the device's secure storage, not in the settings store; setting it also removes a
        /// copy that an earlier version left in the settings store.
        /// </summary>
        public static string Password
        {
            get
            {
                return SecureStorage.GetAsync(nameof(Password)).Result ?? string.Empty;
            }
            set
            {
                SecureStorage.SetAsync(nameof(Password), value).Wait();
                AppSettings.Remove(nameof(Password));
            }
        }

        /// <summary>
        /// AdminMDPageDetail reads this when it requests the message count, and logout sets it to
        /// empty.
        /// </summary>
        public static string AccessToken
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(AccessToken), string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(AccessToken), value);
            }
        }

        public static string Roles
        {
            get { return AppSettings.GetValueOrDefault(nameof(Roles), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Roles), value); }
        }

        /// <summary>
        /// The id is kept as a string and passed unchanged as the first argument of the
        /// message-count request.
        /// </summary>
        public static string User_ID
        {
            get { return AppSettings.GetValueOrDefault(nameof(User_ID), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(User_ID), value); }
        }

        public static string Customer_ID
        {
            // An unset id reads as "0", the same value logout stores, so callers cannot tell a
            // never-set id from a cleared one.
            get { return AppSettings.GetValueOrDefault(nameof(Customer_ID), "0"); }
            set { AppSettings.AddOrUpdateValue(nameof(Customer_ID), value); }
        }

        public static string Company_ID
        {
            get { return AppSettings.GetValueOrDefault(nameof(Company_ID), "0"); }
            set { AppSettings.AddOrUpdateValue(nameof(Company_ID), value); }
        }

        public static string Branch_ID
        {
            get { return AppSettings.GetValueOrDefault(nameof(Branch_ID), "0"); }
            set { AppSettings.AddOrUpdateValue(nameof(Branch_ID), value); }
        }

        public static DateTime AccessTokenExpiration
        {
            get
            {
                // With no stored value the getter returns the current UTC time, so a missing
                // expiration reads as expiring now, and two reads return different instants.
                return AppSettings.GetValueOrDefault(nameof(AccessTokenExpiration), DateTime.UtcNow);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(AccessTokenExpiration), value);
            }
        }
        public static string API_URL
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(API_URL), string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(API_URL), value);
            }
        }

        public static string Web_URL
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(Web_URL), string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Web_URL), value);
            }
        }

        public static string MoneyUnit
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(MoneyUnit), "0");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(MoneyUnit), value);
            }
        }
        public static string MoneyUnitText
        {
            get
            {
                // Unlike the other text keys, this one defaults to a fixed currency word instead
                // of empty.
                return AppSettings.GetValueOrDefault(nameof(MoneyUnitText), "ریال");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(MoneyUnitText), value);
            }
        }


        public static string RoleKind
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(RoleKind), "0");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(RoleKind), value);
            }
        }

        public static string LastMessageID
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(LastMessageID), "0");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(LastMessageID), value);
            }
        }

        /// <summary>
        /// Like the other flags, this is stored as text with "0" as the default, so readers compare
        /// or parse strings instead of receiving a bool.
        /// </summary>
        public static string CanSwitch
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(CanSwitch), "0");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(CanSwitch), value);
            }
        }

        public static string ShowType
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(ShowType), "0");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(ShowType), value);
            }
        }
        public static string CanEditProfile
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(CanEditProfile), "0");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(CanEditProfile), value);
            }
        }

    }
}
