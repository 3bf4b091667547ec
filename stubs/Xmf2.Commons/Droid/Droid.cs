// Stand-in for Xmf2.Commons (Android side: HTTP error manager, licence reader on the app's assets, text colour target): written from this project's calls.
using System;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;
using Xmf2.Commons.MvxExtends.ErrorManagers;
using Xmf2.Commons.MvxExtends.Licences;

namespace Xmf2.Commons.MvxExtends.Droid.ErrorManagers
{
    public class DroidHttpErrorManager : HttpErrorManager
    {
    }
}

namespace Xmf2.Commons.MvxExtends.Droid.Services
{
    public class LicenceReaderService : ILicenceReaderService
    {
        readonly Context _context;

        public LicenceReaderService(Context context)
        {
            _context = context;
        }

        public string GetLicenceText(string licencePathFile)
        {
            using var reader = new StreamReader(_context.Assets.Open(licencePathFile));
            return reader.ReadToEnd();
        }
    }
}

namespace Xmf2.Commons.MvxExtends.Droid.Targets
{
    public class TextViewTextColorTargetBinding : MvxConvertingTargetBinding
    {
        public TextViewTextColorTargetBinding(TextView target) : base(target)
        {
        }

        public override Type TargetType => typeof(Color);

        protected override void SetValueImpl(object target, object value) => (target as TextView)?.SetTextColor((Color)value);
    }
}
