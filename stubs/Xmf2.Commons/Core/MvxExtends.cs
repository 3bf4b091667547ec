// Stand-in for Xmf2.Commons (BaseViewModel, error managers, logger, licences page, AndConverter): written from this project's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Converters;
using MvvmCross.ViewModels;
using Serilog;
using Xmf2.Commons.ErrorManagers;
using Xmf2.Commons.Extensions;
using Xmf2.Commons.MvxExtends.ErrorManagers;
using Xmf2.Commons.MvxExtends.Licences.Models;
using Xmf2.Commons.MvxExtends.Models;
using ILogger = Xmf2.Commons.Logs.ILogger;

namespace Xmf2.Commons.MvxExtends.ViewModels
{
    public abstract class BaseViewModel<TParameter> : MvxViewModel<TParameter> where TParameter : class
    {
        bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        IMvxCommand _closeCommand;
        public IMvxCommand CloseCommand => _closeCommand ??= new MvxCommand(() => NavigationService.Close(this).Forget());

        // IsBusy is true while the action runs; any exception goes to the registered IErrorManager.
        protected async Task ExecAsync(Func<CancellationTokenSource, Task> action)
        {
            IsBusy = true;
            try
            {
                using (var cts = new CancellationTokenSource())
                    await action(cts);
            }
            catch (Exception ex)
            {
                if (!Mvx.IoCProvider.TryResolve<IErrorManager>(out var errorManager))
                    throw;
                errorManager.HandleError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        protected Task<bool> ShowViewModel<TViewModel>() where TViewModel : IMvxViewModel
            => NavigationService.Navigate<TViewModel>();

        protected Task<bool> ShowViewModel<TViewModel, TParam>(TParam param) where TViewModel : IMvxViewModel<TParam>
            => NavigationService.Navigate<TViewModel, TParam>(param);
    }
}

namespace Xmf2.Commons.ErrorManagers
{
    public interface IErrorManager
    {
        void HandleError(Exception e, Action dialogCallbackAction = null);
    }

    public interface IHttpErrorManager
    {
        AccessDataException ToAccessDataException(Exception ex);
        AccessDataException ToAccessDataException(HttpStatusCode status);
    }
}

namespace Xmf2.Commons.MvxExtends.ErrorManagers
{
    public class AccessDataException : Exception
    {
        public enum ErrorType
        {
            Unknown,
            NoInternetConnection,
            Timeout,
            Unauthorized,
            GenericHttpError,
            UpgradeApp
        }

        public AccessDataException(ErrorType type, string message = null, Exception inner = null)
            : base(message ?? type.ToString(), inner)
        {
            Type = type;
        }

        public ErrorType Type { get; }
    }

    public class ManagedException : Exception
    {
    }

    public abstract class BaseErrorManager : IErrorManager
    {
        ILogger _resolvedLogger;

        protected ILogger _logger => _resolvedLogger ??= Mvx.IoCProvider.TryResolve<ILogger>(out var logger) ? logger : null;

        // Logs, then shows the message for the exception's kind.
        public virtual void HandleError(Exception e, Action dialogCallbackAction = null)
        {
            if (e is AggregateException aggregate && aggregate.InnerExceptions.Count == 1)
                e = aggregate.InnerException;
            switch (e)
            {
                case AccessDataException ade:
                    LogAccessDataException(ade);
                    ShowMessageForAccessDataException(ade, dialogCallbackAction);
                    break;
                case ManagedException me:
                    LogManagedException(me);
                    ShowMessageForManagedException(me, dialogCallbackAction);
                    break;
                default:
                    LogException(e);
                    ShowMessageForException(e, dialogCallbackAction);
                    break;
            }
        }

        protected virtual bool ShowMessageForAccessDataException(AccessDataException ade, Action dialogCallbackAction) => false;
        protected virtual bool ShowMessageForManagedException(ManagedException me, Action dialogCallbackAction) => false;
        protected virtual bool ShowMessageForException(Exception ex, Action dialogCallbackAction) => false;

        protected virtual void LogAccessDataException(AccessDataException ade) => _logger?.LogWarning(ade, ade.Message);
        protected virtual void LogManagedException(ManagedException me) => _logger?.LogError(me, me.Message);
        protected virtual void LogException(Exception e) => _logger?.LogError(e, e.Message);
    }

    // Platform-free mapping of HTTP failures to AccessDataException.
    public class HttpErrorManager : IHttpErrorManager
    {
        public virtual AccessDataException ToAccessDataException(Exception ex)
        {
            switch (ex)
            {
                case AccessDataException ade:
                    return ade;
                case OperationCanceledException _:
                case TimeoutException _:
                    return new AccessDataException(AccessDataException.ErrorType.Timeout, null, ex);
                case HttpRequestException hre when hre.StatusCode.HasValue:
                    return new AccessDataException(ToAccessDataException(hre.StatusCode.Value).Type, null, ex);
                case HttpRequestException hre when hre.InnerException is SocketException || hre.InnerException is IOException
                    || hre.HttpRequestError == HttpRequestError.ConnectionError || hre.HttpRequestError == HttpRequestError.NameResolutionError:
                    return new AccessDataException(AccessDataException.ErrorType.NoInternetConnection, null, ex);
                case HttpRequestException _:
                    return new AccessDataException(AccessDataException.ErrorType.GenericHttpError, null, ex);
                default:
                    return new AccessDataException(AccessDataException.ErrorType.Unknown, null, ex);
            }
        }

        public virtual AccessDataException ToAccessDataException(HttpStatusCode status)
            => new AccessDataException(status == HttpStatusCode.Unauthorized ? AccessDataException.ErrorType.Unauthorized
                : AccessDataException.ErrorType.GenericHttpError, $"HTTP {(int)status} {status}");
    }
}

namespace Xmf2.Commons.Logs
{
    public interface ILogger
    {
        void LogInfo(Exception e, string message);
        void LogWarning(Exception e, string message);
        void LogError(Exception e, string message);
    }
}

namespace Xmf2.Commons.MvxExtends.Logs
{
    // Writes through Serilog's static Log.Logger.
    public class BaseLogger : ILogger
    {
        public virtual void LogInfo(Exception e, string message) => Log.Information(e, "{Message}", message ?? e?.Message);
        public virtual void LogWarning(Exception e, string message) => Log.Warning(e, "{Message}", message ?? e?.Message);
        public virtual void LogError(Exception e, string message) => Log.Error(e, "{Message}", message ?? e?.Message);
    }
}

namespace Xmf2.Commons.MvxExtends.Licences.Models
{
    public class Licence
    {
        public string LicencePathFile { get; set; }
    }

    public class Notice
    {
        public Notice(string name, string url, string copyright, Licence licence)
        {
            Name = name;
            Url = url;
            Copyright = copyright;
            Licence = licence;
        }

        public string Name { get; set; }
        public string Url { get; set; }
        public string Copyright { get; set; }
        public Licence Licence { get; set; }
    }
}

namespace Xmf2.Commons.MvxExtends.Models
{
    public class Notices
    {
        readonly List<Notice> _items = new List<Notice>();

        public IReadOnlyList<Notice> Items => _items;

        public void AddNotice(Notice notice) => _items.Add(notice);
    }
}

namespace Xmf2.Commons.MvxExtends.Licences
{
    public interface ILicenceReaderService
    {
        string GetLicenceText(string licencePathFile);
    }

    public static class LicencesLoader
    {
        // One HTML page: per notice its name, link, copyright and licence text (read once per file).
        public static string GetLicensesText(Notices notices)
        {
            var reader = Mvx.IoCProvider.Resolve<ILicenceReaderService>();
            var texts = new Dictionary<string, string>();
            var html = new StringBuilder("<html><body>");
            foreach (var notice in notices.Items)
            {
                var path = notice.Licence?.LicencePathFile;
                var text = string.Empty;
                if (path != null && !texts.TryGetValue(path, out text))
                    texts[path] = text = reader.GetLicenceText(path) ?? string.Empty;
                html.Append("<h3>").Append(WebUtility.HtmlEncode(notice.Name)).Append("</h3>");
                if (!string.IsNullOrEmpty(notice.Url))
                    html.Append("<p><a href=\"").Append(WebUtility.HtmlEncode(notice.Url)).Append("\">")
                        .Append(WebUtility.HtmlEncode(notice.Url)).Append("</a></p>");
                if (!string.IsNullOrEmpty(notice.Copyright))
                    html.Append("<p>").Append(WebUtility.HtmlEncode(notice.Copyright)).Append("</p>");
                html.Append("<pre>").Append(WebUtility.HtmlEncode(text)).Append("</pre>");
            }
            return html.Append("</body></html>").ToString();
        }
    }
}

namespace Xmf2.Commons.MvxExtends.Converters
{
    // value AND parameter (a missing or non-bool parameter counts as true).
    public class AndConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            => value && (!(parameter is bool b) || b);
    }
}
