/*
 * Maps keys to localized text held in the Android app's string resources, and offers it in two
 * shapes. LocalizationService implements ILocalizationService with an instance method that takes
 * an EnumStrings key and looks it up through the Context it was built with. LocalizedStrings
 * exposes the same 50 resource strings as static properties that read through one shared static
 * Context. Neither type caches anything: every lookup calls Context.GetString, so the text comes
 * from the context's resources at the moment of the call. LocalizedStrings has no usable state
 * until Initialize has stored a context, so Initialize must run before any of its properties is
 * read.
 */
using System;
using Android.Content;
using LanlaTix;

namespace LanlaTix
{
  /// <summary>
  /// Callers reach this through ILocalizationService, and Get is virtual, so they can be given a
  /// subclass that overrides the mapping for some keys or for all of them.
  /// </summary>
  public class LocalizationService : ILocalizationService
  {
    /// <summary>
    /// Set once by the constructor and never changed afterwards; the service holds a strong
    /// reference to this context for as long as the service itself lives, so every lookup reads
    /// from that one context.
    /// </summary>
    private Context _ctx;

    /// <summary>
    /// The context is stored as given, with no null check; a null context only shows up as a
    /// NullReferenceException on the first Get call.
    /// </summary>
    public LocalizationService(Context ctx)
    {
      _ctx = ctx;
    }

    /// <summary>
    /// Walks a chain of equality tests against the key and returns the resource for the first
    /// match. Each key has exactly one branch, so the order only affects cost: Common_Ok is found
    /// on the third test, while DialogContent_NoOrder is the 50th. In every branch the enum member
    /// and the resource id have the same name, so adding a key means adding an enum member, a
    /// string resource and a branch here; without the branch, Get throws for that key.
    /// </summary>
    public virtual string Get(EnumStrings key)
    {
      // ApplicationName and CurrentIsoCode are read through the same resource lookup as every
      // other key rather than being fixed values in code.
      if (key == EnumStrings.ApplicationName)
      {
        return _ctx.GetString(Resource.String.ApplicationName);
      }
      if (key == EnumStrings.CurrentIsoCode)
      {
        return _ctx.GetString(Resource.String.CurrentIsoCode);
      }
      if (key == EnumStrings.Common_Ok)
      {
        return _ctx.GetString(Resource.String.Common_Ok);
      }
      if (key == EnumStrings.Common_Yes)
      {
        return _ctx.GetString(Resource.String.Common_Yes);
      }
      if (key == EnumStrings.Common_No)
      {
        return _ctx.GetString(Resource.String.Common_No);
      }
      if (key == EnumStrings.Common_Cancel)
      {
        return _ctx.GetString(Resource.String.Common_Cancel);
      }
      if (key == EnumStrings.Common_Loading)
      {
        return _ctx.GetString(Resource.String.Common_Loading);
      }
      if (key == EnumStrings.DialogTitle_NotImplemented)
      {
        return _ctx.GetString(Resource.String.DialogTitle_NotImplemented);
      }
      if (key == EnumStrings.DialogContent_NotImplemented)
      {
        return _ctx.GetString(Resource.String.DialogContent_NotImplemented);
      }
      if (key == EnumStrings.Login_Email)
      {
        return _ctx.GetString(Resource.String.Login_Email);
      }
      if (key == EnumStrings.Login_Password)
      {
        return _ctx.GetString(Resource.String.Login_Password);
      }
      if (key == EnumStrings.Login_ForgottenPassword)
      {
        return _ctx.GetString(Resource.String.Login_ForgottenPassword);
      }
      if (key == EnumStrings.Login_Connection)
      {
        return _ctx.GetString(Resource.String.Login_Connection);
      }
      if (key == EnumStrings.Login_CGU)
      {
        return _ctx.GetString(Resource.String.Login_CGU);
      }
      if (key == EnumStrings.Login_Licences)
      {
        return _ctx.GetString(Resource.String.Login_Licences);
      }
      if (key == EnumStrings.Login_Error)
      {
        return _ctx.GetString(Resource.String.Login_Error);
      }
      if (key == EnumStrings.Login_InvalidCredentials)
      {
        return _ctx.GetString(Resource.String.Login_InvalidCredentials);
      }
      if (key == EnumStrings.Login_NoLogin)
      {
        return _ctx.GetString(Resource.String.Login_NoLogin);
      }
      if (key == EnumStrings.Login_NoPassword)
      {
        return _ctx.GetString(Resource.String.Login_NoPassword);
      }
      if (key == EnumStrings.VideoList_Title)
      {
        return _ctx.GetString(Resource.String.VideoList_Title);
      }
      if (key == EnumStrings.VideoList_Filter)
      {
        return _ctx.GetString(Resource.String.VideoList_Filter);
      }
      if (key == EnumStrings.VideoList_InstructionOfUse)
      {
        return _ctx.GetString(Resource.String.VideoList_InstructionOfUse);
      }
      if (key == EnumStrings.Filter_AllLevels)
      {
        return _ctx.GetString(Resource.String.Filter_AllLevels);
      }
      // Level0 through Level6 are seven separate resources looked up one by one, and there is no
      // numeric mapping, so a level number has to be turned into the matching EnumStrings member
      // before calling Get.
      if (key == EnumStrings.Level0)
      {
        return _ctx.GetString(Resource.String.Level0);
      }
      if (key == EnumStrings.Level1)
      {
        return _ctx.GetString(Resource.String.Level1);
      }
      if (key == EnumStrings.Level2)
      {
        return _ctx.GetString(Resource.String.Level2);
      }
      if (key == EnumStrings.Level3)
      {
        return _ctx.GetString(Resource.String.Level3);
      }
      if (key == EnumStrings.Level4)
      {
        return _ctx.GetString(Resource.String.Level4);
      }
      if (key == EnumStrings.Level5)
      {
        return _ctx.GetString(Resource.String.Level5);
      }
      if (key == EnumStrings.Level6)
      {
        return _ctx.GetString(Resource.String.Level6);
      }
      if (key == EnumStrings.DialogTitle_Logout)
      {
        return _ctx.GetString(Resource.String.DialogTitle_Logout);
      }
      if (key == EnumStrings.DialogContent_Logout)
      {
        return _ctx.GetString(Resource.String.DialogContent_Logout);
      }
      if (key == EnumStrings.PlayerView_Close)
      {
        return _ctx.GetString(Resource.String.PlayerView_Close);
      }
      if (key == EnumStrings.Language_FR)
      {
        return _ctx.GetString(Resource.String.Language_FR);
      }
      if (key == EnumStrings.Language_ES)
      {
        return _ctx.GetString(Resource.String.Language_ES);
      }
      if (key == EnumStrings.Language_EN)
      {
        return _ctx.GetString(Resource.String.Language_EN);
      }
      if (key == EnumStrings.Player_SubtitleDisable)
      {
        return _ctx.GetString(Resource.String.Player_SubtitleDisable);
      }
      if (key == EnumStrings.CGU_Title)
      {
        return _ctx.GetString(Resource.String.CGU_Title);
      }
      if (key == EnumStrings.Licences_Title)
      {
        return _ctx.GetString(Resource.String.Licences_Title);
      }
      // Most error dialogs are split into a DialogTitle_ key and a DialogContent_ key (no internet
      // connection, timeout, generic HTTP error, unauthorized), so showing one takes two lookups;
      // DialogContent_NoOrder has no matching title key here.
      if (key == EnumStrings.DialogTitle_Error)
      {
        return _ctx.GetString(Resource.String.DialogTitle_Error);
      }
      if (key == EnumStrings.DialogContent_GenericError)
      {
        return _ctx.GetString(Resource.String.DialogContent_GenericError);
      }
      if (key == EnumStrings.DialogTitle_NoInternetConnection)
      {
        return _ctx.GetString(Resource.String.DialogTitle_NoInternetConnection);
      }
      if (key == EnumStrings.DialogTitle_Timeout)
      {
        return _ctx.GetString(Resource.String.DialogTitle_Timeout);
      }
      if (key == EnumStrings.DialogTitle_GenericHttpError)
      {
        return _ctx.GetString(Resource.String.DialogTitle_GenericHttpError);
      }
      if (key == EnumStrings.DialogTitle_Unauthorized)
      {
        return _ctx.GetString(Resource.String.DialogTitle_Unauthorized);
      }
      if (key == EnumStrings.DialogContent_NoInternetConnection)
      {
        return _ctx.GetString(Resource.String.DialogContent_NoInternetConnection);
      }
      if (key == EnumStrings.DialogContent_Timeout)
      {
        return _ctx.GetString(Resource.String.DialogContent_Timeout);
      }
      if (key == EnumStrings.DialogContent_GenericHttpError)
      {
        return _ctx.GetString(Resource.String.DialogContent_GenericHttpError);
      }
      if (key == EnumStrings.DialogContent_Unauthorized)
      {
        return _ctx.GetString(Resource.String.DialogContent_Unauthorized);
      }
      if (key == EnumStrings.DialogContent_NoOrder)
      {
        return _ctx.GetString(Resource.String.DialogContent_NoOrder);
      }
      // Reached for any key that has no branch, including an EnumStrings value cast from an
      // integer outside the declared members; the exception carries no parameter name and no
      // message.
      throw new ArgumentOutOfRangeException();
    }
  }

  /// <summary>
  /// Static counterpart of LocalizationService for code that has no service instance. The private
  /// constructor blocks instances and sealed blocks subclasses, so all access goes through the
  /// static members.
  /// </summary>
  public sealed class LocalizedStrings
  {
    /// <summary>
    /// Shared by every property and written only by Initialize. Until then it is null, so reading
    /// any property throws NullReferenceException. The static field keeps the last stored context
    /// alive for the rest of the process.
    /// </summary>
    private static Context _ctx;
    private LocalizedStrings()
    {
    }

    /// <summary>
    /// Each property makes a fresh GetString call on every read. A caller that stores the returned
    /// string keeps that text, while reading the property again repeats the lookup against the
    /// stored context.
    /// </summary>
    public static string ApplicationName
    {
      get
      {
        return _ctx.GetString(Resource.String.ApplicationName);
      }
    }

    public static string CurrentIsoCode
    {
      get
      {
        return _ctx.GetString(Resource.String.CurrentIsoCode);
      }
    }

    public static string Common_Ok
    {
      get
      {
        return _ctx.GetString(Resource.String.Common_Ok);
      }
    }

    public static string Common_Yes
    {
      get
      {
        return _ctx.GetString(Resource.String.Common_Yes);
      }
    }

    public static string Common_No
    {
      get
      {
        return _ctx.GetString(Resource.String.Common_No);
      }
    }

    public static string Common_Cancel
    {
      get
      {
        return _ctx.GetString(Resource.String.Common_Cancel);
      }
    }

    public static string Common_Loading
    {
      get
      {
        return _ctx.GetString(Resource.String.Common_Loading);
      }
    }

    public static string DialogTitle_NotImplemented
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogTitle_NotImplemented);
      }
    }

    public static string DialogContent_NotImplemented
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogContent_NotImplemented);
      }
    }

    public static string Login_Email
    {
      get
      {
        return _ctx.GetString(Resource.String.Login_Email);
      }
    }

    public static string Login_Password
    {
      get
      {
        return _ctx.GetString(Resource.String.Login_Password);
      }
    }

    public static string Login_ForgottenPassword
    {
      get
      {
        return _ctx.GetString(Resource.String.Login_ForgottenPassword);
      }
    }

    public static string Login_Connection
    {
      get
      {
        return _ctx.GetString(Resource.String.Login_Connection);
      }
    }

    public static string Login_CGU
    {
      get
      {
        return _ctx.GetString(Resource.String.Login_CGU);
      }
    }

    public static string Login_Licences
    {
      get
      {
        return _ctx.GetString(Resource.String.Login_Licences);
      }
    }

    public static string Login_Error
    {
      get
      {
        return _ctx.GetString(Resource.String.Login_Error);
      }
    }

    public static string Login_InvalidCredentials
    {
      get
      {
        return _ctx.GetString(Resource.String.Login_InvalidCredentials);
      }
    }

    public static string Login_NoLogin
    {
      get
      {
        return _ctx.GetString(Resource.String.Login_NoLogin);
      }
    }

    public static string Login_NoPassword
    {
      get
      {
        return _ctx.GetString(Resource.String.Login_NoPassword);
      }
    }

    public static string VideoList_Title
    {
      get
      {
        return _ctx.GetString(Resource.String.VideoList_Title);
      }
    }

    public static string VideoList_Filter
    {
      get
      {
        return _ctx.GetString(Resource.String.VideoList_Filter);
      }
    }

    public static string VideoList_InstructionOfUse
    {
      get
      {
        return _ctx.GetString(Resource.String.VideoList_InstructionOfUse);
      }
    }

    public static string Filter_AllLevels
    {
      get
      {
        return _ctx.GetString(Resource.String.Filter_AllLevels);
      }
    }

    /// <summary>
    /// The Level properties mirror the Level0 to Level6 keys of Get one for one; as with Get, there
    /// is no indexer, so the level must be picked by property name.
    /// </summary>
    public static string Level0
    {
      get
      {
        return _ctx.GetString(Resource.String.Level0);
      }
    }

    public static string Level1
    {
      get
      {
        return _ctx.GetString(Resource.String.Level1);
      }
    }

    public static string Level2
    {
      get
      {
        return _ctx.GetString(Resource.String.Level2);
      }
    }

    public static string Level3
    {
      get
      {
        return _ctx.GetString(Resource.String.Level3);
      }
    }

    public static string Level4
    {
      get
      {
        return _ctx.GetString(Resource.String.Level4);
      }
    }

    public static string Level5
    {
      get
      {
        return _ctx.GetString(Resource.String.Level5);
      }
    }

    public static string Level6
    {
      get
      {
        return _ctx.GetString(Resource.String.Level6);
      }
    }

    public static string DialogTitle_Logout
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogTitle_Logout);
      }
    }

    public static string DialogContent_Logout
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogContent_Logout);
      }
    }

    public static string PlayerView_Close
    {
      get
      {
        return _ctx.GetString(Resource.String.PlayerView_Close);
      }
    }

    public static string Language_FR
    {
      get
      {
        return _ctx.GetString(Resource.String.Language_FR);
      }
    }

    public static string Language_ES
    {
      get
      {
        return _ctx.GetString(Resource.String.Language_ES);
      }
    }

    public static string Language_EN
    {
      get
      {
        return _ctx.GetString(Resource.String.Language_EN);
      }
    }

    public static string Player_SubtitleDisable
    {
      get
      {
        return _ctx.GetString(Resource.String.Player_SubtitleDisable);
      }
    }

    public static string CGU_Title
    {
      get
      {
        return _ctx.GetString(Resource.String.CGU_Title);
      }
    }

    public static string Licences_Title
    {
      get
      {
        return _ctx.GetString(Resource.String.Licences_Title);
      }
    }

    public static string DialogTitle_Error
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogTitle_Error);
      }
    }

    public static string DialogContent_GenericError
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogContent_GenericError);
      }
    }

    public static string DialogTitle_NoInternetConnection
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogTitle_NoInternetConnection);
      }
    }

    public static string DialogTitle_Timeout
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogTitle_Timeout);
      }
    }

    public static string DialogTitle_GenericHttpError
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogTitle_GenericHttpError);
      }
    }

    public static string DialogTitle_Unauthorized
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogTitle_Unauthorized);
      }
    }

    public static string DialogContent_NoInternetConnection
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogContent_NoInternetConnection);
      }
    }

    public static string DialogContent_Timeout
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogContent_Timeout);
      }
    }

    public static string DialogContent_GenericHttpError
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogContent_GenericHttpError);
      }
    }

    public static string DialogContent_Unauthorized
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogContent_Unauthorized);
      }
    }

    public static string DialogContent_NoOrder
    {
      get
      {
        return _ctx.GetString(Resource.String.DialogContent_NoOrder);
      }
    }

    /// <summary>
    /// Must run before the first property read. It stores the context without a null check, and
    /// later calls overwrite it, so the most recent context decides which resources every property
    /// returns.
    /// </summary>
    public static void Initialize(Context ctx)
    {
      _ctx = ctx;
    }
  }
}
