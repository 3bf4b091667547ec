using System.Threading.Tasks;
using Xmf2.Commons;
using Xmf2.Commons.MvxExtends.Licences;
using Xmf2.Commons.MvxExtends.Models;


namespace LanlaTix.Core.ViewModels
{
    [Preserve(AllMembers = true)]
    public class LicencesViewModel
        : LanlaTixViewModel<Unit>
    {
        /// <summary>
        /// Stays null until Initialize has run, so a view bound before then sees no text.
        /// </summary>
        private string _licencesHtmlText;
        public string LicencesHtmlText
        {
            get => _licencesHtmlText;
            set => SetProperty(ref _licencesHtmlText, value);
        }

        public LicencesViewModel()
        {
        }

        /// <summary>
        /// The base initialization is awaited first. The loading that follows is synchronous, so
        /// the HTML is already set when the returned task completes.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            LoadLicences();
        }

        private void LoadLicences()
        {
            var notices = GetAllNotices();

            // The property is set through SetProperty, which raises a change notification; that is
            // how the view learns the text is ready.
            LicencesHtmlText = LicencesLoader.GetLicensesText(notices);
        }

        /// <summary>
        /// Builds a new Notices collection on every call, so running LoadLicences again rebuilds
        /// the list instead of adding duplicates to an old one.
        /// </summary>
        private Notices GetAllNotices()
        {
            var notices = new Notices();

            // The three MvvmCross entries use only two files, because the two support packages
            // share one licence text. The paths are relative and are resolved by the loader, not
            // here.
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("MvvmCross: Licence MS-PL", "https://mvvmcross.com", "", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_mvvmcross.txt" }));
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("MvvmCross-iOSSupport: Licence MS-PL", "https://mvvmcross.com", "", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_mvvmcross_support.txt" }));
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("MvvmCross-AndroidSupport: Licence MS-PL", "https://mvvmcross.com", "", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_mvvmcross_support.txt" }));

            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("MvvmCross-Plugins : Licence MIT", "https://mvvmcross.com", "", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_mvvmcross_plugin.txt" }));

            // Different packages can point at the same licence file, as the next two entries do;
            // one file can serve any number of notices.
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("Xam.Plugins.Settings", "https://github.com/jamesmontemagno/SettingsPlugin", "", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_james_montemagno.txt" }));
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("Xam.Plugin.MediaManager", "https://github.com/martijn00/XamarinMediaManager", "", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_martijn_van_dijk.txt" }));
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("Xam.Plugins.Android.ExoPlayer", "https://github.com/martijn00/ExoPlayerXamarin", "", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_martijn_van_dijk.txt" }));
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("Newtonsoft.Json", "http://www.newtonsoft.com/json", "", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_newtonsoft_json.txt" }));
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("Polly: Licence MS-PL", "https://github.com/App-vNext/Polly", "", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_polly.txt" }));
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("FFImageLoading", "https://github.com/luberda-molinet/FFImageLoading", "", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_ffimageloading.txt" }));
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("FubarCoder.RestSharp.Portable.Core", "https://github.com/FubarDevelopment/restsharp.portable", "Copyright © RestSharp.Portable project 2013-2016", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_restsharp.txt" }));
            // This entry and the next two all point at the same Apache licence file.
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("Square.OkHttp", "https://github.com/mattleibow/square-bindings", "Square", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_apache_v2.txt" }));
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("Square.OkIO", "https://github.com/mattleibow/square-bindings", "Square", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_apache_v2.txt" }));
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("jose-pcl", "https://github.com/dvsekhvalnov/jose-pcl", "Copyright dvsekhvalnov 2016", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_apache_v2.txt" }));
            notices.AddNotice(new Xmf2.Commons.MvxExtends.Licences.Models.Notice("PCLCrypto", "https://github.com/aarnott/pclcrypto", "Copyright © Andrew Arnott", new Xmf2.Commons.MvxExtends.Licences.Models.Licence { LicencePathFile = "Licences/licence_ms_pl.txt" }));

            // The list is returned unchanged for the loader to turn into HTML.
            return notices;
        }
    }
}
