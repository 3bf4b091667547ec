/*
 * Exposes each user-facing text as a static string property that looks up its key in a
 * localization service every time it is read. The service comes from a factory function supplied
 * once through Initialize. Nothing is fetched until the first property read, and each read uses
 * whatever instance the factory returns. Initialize must run before any property is read. Until
 * then the factory field is null, and any read throws a NullReferenceException.
 */
using System;


namespace LanlaTix
{
    [Preserve(AllMembers = true)]
    internal sealed class LocalizedStrings
    {
        /// <summary>
        /// Holds a factory rather than a service instance. At app startup the factory resolves the
        /// service once and caches it, so repeated reads reuse that one instance.
        /// </summary>
        private static Func<ILocalizationService> _service = null;

        /// <summary>
        /// The constructor is private and every member is static, so the class is never
        /// instantiated and serves only as a holder for string lookups.
        /// </summary>
        private LocalizedStrings()
        {
        }

        //==============
        //  Main
        //==============
        public static string ApplicationName => 
            _service().Get(EnumStrings.ApplicationName);

        /// <summary>
        /// Returns the current language code from the same service. The login screen inserts it
        /// into the forgotten-password address, so the value has to fit inside a path segment.
        /// </summary>
        public static string CurrentIsoCode => 
            _service().Get(EnumStrings.CurrentIsoCode);


        //==============
        // COMMON
        //==============
        public static string Common_Ok =>
            _service().Get(EnumStrings.Common_Ok);

        /// <summary>
        /// Each property calls Get with the enum key of the same name, with no caching in between.
        /// A read always reflects what Get returns at that moment. Adding a text means adding both
        /// the enum member and a matching property here.
        /// </summary>
        public static string Common_Yes =>
            _service().Get(EnumStrings.Common_Yes);

        public static string Common_No =>
            _service().Get(EnumStrings.Common_No);

        public static string Common_Cancel =>
            _service().Get(EnumStrings.Common_Cancel);

        public static string Common_Loading =>
            _service().Get(EnumStrings.Common_Loading);

        public static string DialogTitle_NotImplemented =>
            _service().Get(EnumStrings.DialogTitle_NotImplemented);

        public static string DialogContent_NotImplemented =>
            _service().Get(EnumStrings.DialogContent_NotImplemented);


        //==============
        // LOGIN
        //==============

        public static string Login_Email =>
            _service().Get(EnumStrings.Login_Email);

        public static string Login_Password =>
            _service().Get(EnumStrings.Login_Password);

        public static string Login_ForgottenPassword =>
            _service().Get(EnumStrings.Login_ForgottenPassword);

        public static string Login_Connection =>
            _service().Get(EnumStrings.Login_Connection);

        public static string Login_CGU =>
            _service().Get(EnumStrings.Login_CGU);

        public static string Login_Licences =>
            _service().Get(EnumStrings.Login_Licences);

        public static string Login_Error =>
            _service().Get(EnumStrings.Login_Error);

        public static string Login_InvalidCredentials =>
            _service().Get(EnumStrings.Login_InvalidCredentials);

        public static string Login_NoLogin =>
            _service().Get(EnumStrings.Login_NoLogin);

        public static string Login_NoPassword =>
            _service().Get(EnumStrings.Login_NoPassword);


        //==============
        // VIDEO LIST
        //==============
        public static string VideoList_Title =>
            _service().Get(EnumStrings.VideoList_Title);

        public static string VideoList_Filter =>
            _service().Get(EnumStrings.VideoList_Filter);

        public static string VideoList_InstructionOfUse =>
            _service().Get(EnumStrings.VideoList_InstructionOfUse);

        public static string Filter_AllLevels =>
            _service().Get(EnumStrings.Filter_AllLevels);

        /// <summary>
        /// Level0 through Level6 are seven separate lookups rather than one indexed lookup. Code
        /// that maps a numeric level to its label has to choose the property itself.
        /// </summary>
        public static string Level0 =>
            _service().Get(EnumStrings.Level0);

        public static string Level1 =>
            _service().Get(EnumStrings.Level1);

        public static string Level2 =>
            _service().Get(EnumStrings.Level2);

        public static string Level3 =>
            _service().Get(EnumStrings.Level3);

        public static string Level4 =>
            _service().Get(EnumStrings.Level4);

        public static string Level5 =>
            _service().Get(EnumStrings.Level5);

        public static string Level6 =>
            _service().Get(EnumStrings.Level6);

        public static string DialogTitle_Logout =>
            _service().Get(EnumStrings.DialogTitle_Logout);

        public static string DialogContent_Logout =>
    _service().Get(EnumStrings.DialogContent_Logout);

        public static string PlayerView_Close =>
            _service().Get(EnumStrings.PlayerView_Close);

        public static string Language_FR =>
            _service().Get(EnumStrings.Language_FR);

        public static string Language_ES =>
            _service().Get(EnumStrings.Language_ES);

        public static string Language_EN =>
            _service().Get(EnumStrings.Language_EN);

        public static string Player_SubtitleDisable =>
            _service().Get(EnumStrings.Player_SubtitleDisable);

        public static string CGU_Title =>
            _service().Get(EnumStrings.CGU_Title);

        public static string Licences_Title =>
            _service().Get(EnumStrings.Licences_Title);

        public static string DialogTitle_Error =>
            _service().Get(EnumStrings.DialogTitle_Error);

        public static string DialogContent_GenericError =>
            _service().Get(EnumStrings.DialogContent_GenericError);

        public static string DialogTitle_NoInternetConnection =>
            _service().Get(EnumStrings.DialogTitle_NoInternetConnection);

        public static string DialogTitle_Timeout =>
            _service().Get(EnumStrings.DialogTitle_Timeout);

        public static string DialogTitle_GenericHttpError =>
            _service().Get(EnumStrings.DialogTitle_GenericHttpError);

        public static string DialogTitle_Unauthorized =>
            _service().Get(EnumStrings.DialogTitle_Unauthorized);

        public static string DialogContent_NoInternetConnection =>
            _service().Get(EnumStrings.DialogContent_NoInternetConnection);

        public static string DialogContent_Timeout =>
            _service().Get(EnumStrings.DialogContent_Timeout);

        public static string DialogContent_GenericHttpError =>
            _service().Get(EnumStrings.DialogContent_GenericHttpError);

        public static string DialogContent_Unauthorized =>
            _service().Get(EnumStrings.DialogContent_Unauthorized);

        public static string DialogContent_NoOrder =>
            _service().Get(EnumStrings.DialogContent_NoOrder);

        /// <summary>
        /// Stores the factory. Calling this again replaces the previous factory for all later
        /// reads. The app's Initialize calls it with its caching resolver.
        /// </summary>
        public static void Initialize(Func<ILocalizationService> service)
        {
            _service = service;
        }
    }
}
