using System;
using System.ComponentModel;
using Microsoft.Samples.Printing.PrinterExtension.Properties;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    #region Bounds from the driver bag

    /// <summary>
    /// Sets the bounds of a numeric feature from two PERDEVMODE properties.
    /// </summary>
    internal static class DriverBagBounds
    {
        /// <summary>
        /// A missing feature is skipped.
        /// </summary>
        internal static void Apply(FeatureCollection featureCollection, PropertyBagHelper propertyBagHelper, string key, string minName, string maxName)
        {
            Feature_Numeric feature = featureCollection[key] as Feature_Numeric;
            if (feature != null)
            {
                feature.MinValue = propertyBagHelper.GetInt(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, minName);
                feature.MaxValue = propertyBagHelper.GetInt(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, maxName);
            }
        }
    }

    /// <summary>
    /// Sets the bounds of JobZoomRatio from the driver bag (VP_ZOOM_MinValue, VP_ZOOM_MaxValue).
    /// </summary>
    public class ZoomInfo
    {
        public ZoomInfo(FeatureCollection featureCollection, PropertyBagHelper propertyBagHelper)
        {
            DriverBagBounds.Apply(featureCollection, propertyBagHelper, "JobZoomRatio", "VP_ZOOM_MinValue", "VP_ZOOM_MaxValue");
        }
    }

    /// <summary>
    /// Sets the bounds of the custom paper size from the driver bag: JobCustomPaperWidth from
    /// VP_CUSTOM_MinWidth/MaxWidth, JobCustomPaperLength from VP_CUSTOM_MinLength/MaxLength.
    /// </summary>
    public class DivideCustomSheets
    {
        public DivideCustomSheets(FeatureCollection featureCollection, PropertyBagHelper propertyBagHelper)
        {
            DriverBagBounds.Apply(featureCollection, propertyBagHelper, "JobCustomPaperWidth", "VP_CUSTOM_MinWidth", "VP_CUSTOM_MaxWidth");
            DriverBagBounds.Apply(featureCollection, propertyBagHelper, "JobCustomPaperLength", "VP_CUSTOM_MinLength", "VP_CUSTOM_MaxLength");
        }
    }

    #endregion

    #region Switches that empty their texts

    /// <summary>
    /// When a pick-one switch changes to Off, empties the texts that belong to it.
    /// </summary>
    internal static class SwitchOffRule
    {
        /// <summary>
        /// Attaches the rule to the switch of the key; missing features are skipped.
        /// </summary>
        internal static void Attach(FeatureCollection featureCollection, string switchKey, params string[] textKeys)
        {
            Feature_PickOne featureSwitch = featureCollection[switchKey] as Feature_PickOne;
            if (featureSwitch == null)
            {
                return;
            }

            featureSwitch.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedOption" && featureSwitch.SelectedOption != null && featureSwitch.SelectedOption.OptionName == "Off")
                {
                    foreach (string textKey in textKeys)
                    {
                        Feature_String text = featureCollection[textKey] as Feature_String;
                        if (text != null)
                        {
                            text.SetStringValue(string.Empty);
                        }
                    }
                }
            };
        }
    }

    /// <summary>
    /// When JobAnnotation changes to Off, empties JobAnnotationHeader and JobAnnotationFooter.
    /// </summary>
    public class AnnotationInfo
    {
        public AnnotationInfo(FeatureCollection featureCollection)
        {
            SwitchOffRule.Attach(featureCollection, "JobAnnotation", "JobAnnotationHeader", "JobAnnotationFooter");
        }
    }

    /// <summary>
    /// When JobSeparatorSheet changes to Off, empties JobSeparatorString.
    /// </summary>
    public class FeatureSeparator
    {
        public FeatureSeparator(FeatureCollection featureCollection)
        {
            SwitchOffRule.Attach(featureCollection, "JobSeparatorSheet", "JobSeparatorString");
        }
    }

    /// <summary>
    /// When JobSecurePrint changes to Off, empties JobSecurePrintUserID and JobSecurePrintPasscode.
    /// </summary>
    public class SecurePrint
    {
        public SecurePrint(FeatureCollection featureCollection, PropertyBagHelper propertyBagHelper)
        {
            SwitchOffRule.Attach(featureCollection, "JobSecurePrint", "JobSecurePrintUserID", "JobSecurePrintPasscode");
        }
    }

    #endregion

    #region Form file

    /// <summary>
    /// Checks each new JobNPDLFormFile path through the static events, which the form control
    /// answers: a missing file, a header of zero width or length, or a form that does not fit
    /// the paper sets ErrorMsg; an empty path or a good form clears it.
    /// </summary>
    public class NPDLFormInfo
    {
        /// <summary>
        /// Asks whether the file exists. Unanswered, the file counts as missing.
        /// </summary>
        public static event EventHandler<CheckIsFileExistEventArgs> ApplyCheckIsFileExist;

        /// <summary>
        /// Asks for the form size in the file's header.
        /// </summary>
        public static event EventHandler<GetFormInfoEventArgs> ApplyGetFormInfo;

        /// <summary>
        /// Asks whether the form last read fits the paper (0: it does not).
        /// </summary>
        public static event EventHandler<GetPaperCompatibleEventArgs> ApplyGetPaperCompatible;

        private readonly Feature_NPDLFormInfo formFile;

        public NPDLFormInfo(FeatureCollection featureCollection)
        {
            this.formFile = featureCollection["JobNPDLFormFile"] as Feature_NPDLFormInfo;

            if (this.formFile != null)
            {
                this.formFile.PropertyChanged += this.FormFile_PropertyChanged;
            }
        }

        private void FormFile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "StringValue")
            {
                this.formFile.ErrorMsg = this.CheckFormFile(this.formFile.StringValue);
            }
        }

        /// <summary>
        /// The error message for the path, or null when it is empty or a form that fits.
        /// </summary>
        private string CheckFormFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            CheckIsFileExistEventArgs fileArgs = new CheckIsFileExistEventArgs() { FilePath = path };
            EventHandler<CheckIsFileExistEventArgs> checkIsFileExist = ApplyCheckIsFileExist;
            if (checkIsFileExist != null)
            {
                checkIsFileExist(this, fileArgs);
            }

            if (!fileArgs.IsFileExist)
            {
                return Resources.IDS_ERROR_FILENOTFOUND;
            }

            GetFormInfoEventArgs formArgs = new GetFormInfoEventArgs() { Path = path };
            EventHandler<GetFormInfoEventArgs> getFormInfo = ApplyGetFormInfo;
            if (getFormInfo != null)
            {
                getFormInfo(this, formArgs);
            }

            this.formFile.FormInfo = formArgs.FormInfo;
            if (formArgs.FormInfo.FormWidth == 0 || formArgs.FormInfo.FormLength == 0)
            {
                return Resources.IDS_ERROR_NOTFORM;
            }

            GetPaperCompatibleEventArgs paperArgs = new GetPaperCompatibleEventArgs();
            EventHandler<GetPaperCompatibleEventArgs> getPaperCompatible = ApplyGetPaperCompatible;
            if (getPaperCompatible != null)
            {
                getPaperCompatible(this, paperArgs);
            }

            if (paperArgs.PaperCompatible == 0)
            {
                return Resources.IDS_ERROR_PAPERINCOMPATIBLE;
            }

            return null;
        }
    }

    #endregion

    #region Fonts

    /// <summary>
    /// JobAnnotationFont is kept in the user bag (AnnotationFont).
    /// </summary>
    public class AnnotationSpecifyFont
    {
        private readonly Feature_String annotationFont;
        private readonly PropertyBagHelper propertyBagHelper;

        /// <summary>
        /// Sets JobAnnotationFont to the user bag's AnnotationFont when that is set.
        /// </summary>
        public AnnotationSpecifyFont(FeatureCollection featureCollection, PropertyBagHelper propertyBagHelper)
        {
            this.annotationFont = featureCollection["JobAnnotationFont"] as Feature_String;
            this.propertyBagHelper = propertyBagHelper;

            if (this.annotationFont != null)
            {
                string font = this.propertyBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.USER, "AnnotationFont");
                if (font.Length > 0)
                {
                    this.annotationFont.SetStringValue(font);
                }
            }
        }

        /// <summary>
        /// Writes JobAnnotationFont into the user bag's AnnotationFont.
        /// </summary>
        public void SaveAnnotationFontValueToPropertybag()
        {
            if (this.annotationFont != null)
            {
                this.propertyBagHelper.SetString(PropertyBagHelper.PROPERTYBAGTYPE.USER, "AnnotationFont", this.annotationFont.StringValue);
            }
        }
    }

    #endregion

    #region Job owner and billing

    /// <summary>
    /// While JobSpecifyJobOwnerName_User is LoginName, JobJobOwnerName_User follows
    /// JobJobOwnerName_LoginName_User: copied now and whenever either of the two changes. The
    /// _Admin features follow the same rule when an administrator opened the preferences from
    /// the printers folder.
    /// </summary>
    public class JobOwnerNamePassword
    {
        public JobOwnerNamePassword(FeatureCollection featureCollection, PropertyBagHelper propertyBagHelper, bool isAdministrators, bool isAppFrom)
        {
            this.AttachLoginNameCopy(featureCollection, "_User");

            if (isAdministrators && !isAppFrom)
            {
                this.AttachLoginNameCopy(featureCollection, "_Admin");
            }
        }

        /// <summary>
        /// Copies the login name once and on every change of the specify, login-name or owner-name
        /// feature of the suffix, so the owner name stays the login name while LoginName is chosen
        /// (also after Default). Nothing is attached when one of the three features is missing.
        /// </summary>
        private void AttachLoginNameCopy(FeatureCollection featureCollection, string suffix)
        {
            Feature_String specify = featureCollection["JobSpecifyJobOwnerName" + suffix] as Feature_String;
            Feature_String loginName = featureCollection["JobJobOwnerName_LoginName" + suffix] as Feature_String;
            Feature_String ownerName = featureCollection["JobJobOwnerName" + suffix] as Feature_String;

            if (specify == null || loginName == null || ownerName == null)
            {
                return;
            }

            PropertyChangedEventHandler copy = (sender, e) =>
            {
                if (e.PropertyName == "StringValue")
                {
                    CopyLoginName(specify, loginName, ownerName);
                }
            };

            specify.PropertyChanged += copy;
            loginName.PropertyChanged += copy;
            ownerName.PropertyChanged += copy;
            CopyLoginName(specify, loginName, ownerName);
        }

        private static void CopyLoginName(Feature_String specify, Feature_String loginName, Feature_String ownerName)
        {
            if (specify.StringValue == "LoginName")
            {
                ownerName.SetStringValue(loginName.StringValue);
            }
        }
    }

    /// <summary>
    /// At open, an empty JobBillingID_User or JobBillingIDPassword_User takes the value of its
    /// _Admin feature.
    /// </summary>
    public class BillingIDPassword
    {
        public BillingIDPassword(FeatureCollection featureCollection, PropertyBagHelper propertyBagHelper)
        {
            CopyWhenEmpty(featureCollection, "JobBillingID");
            CopyWhenEmpty(featureCollection, "JobBillingIDPassword");
        }

        private static void CopyWhenEmpty(FeatureCollection featureCollection, string key)
        {
            Feature_String user = featureCollection[key + "_User"] as Feature_String;
            Feature_String admin = featureCollection[key + "_Admin"] as Feature_String;

            if (user != null && admin != null && string.IsNullOrEmpty(user.StringValue))
            {
                user.SetStringValue(admin.StringValue);
            }
        }
    }

    /// <summary>
    /// Shows the *_Admin features only to an administrator who opened the preferences from the
    /// printers folder.
    /// </summary>
    public class AccountingUIDisplay
    {
        public AccountingUIDisplay(FeatureCollection featureCollection, PropertyBagHelper propertyBagHelper, bool isAdministrators, bool isAppFrom)
        {
            bool display = isAdministrators && !isAppFrom;

            foreach (Feature feature in featureCollection)
            {
                if (feature.FeatureName.EndsWith("_Admin"))
                {
                    feature.DisplayUI = display;
                }
            }
        }
    }

    #endregion

    #region Annotation header and footer

    /// <summary>
    /// Limits JobAnnotationHeader and JobAnnotationFooter to the driver bag's
    /// VP_HEADFOOT_MaxLength, and puts the user's name into an empty header of a local queue.
    /// </summary>
    public class AnnotationHeaderFooter
    {
        /// <summary>
        /// True when the last construction found a VP_HEADFOOT_MaxLength above zero and applied it.
        /// </summary>
        public static bool headfootlimit_set;

        public AnnotationHeaderFooter(FeatureCollection featureCollection, PropertyBagHelper propertyBagHelper, bool isAppFrom, bool login, string userID)
        {
            Feature_String header = featureCollection["JobAnnotationHeader"] as Feature_String;
            Feature_String footer = featureCollection["JobAnnotationFooter"] as Feature_String;

            int maxLength = propertyBagHelper.GetInt(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "VP_HEADFOOT_MaxLength");
            headfootlimit_set = maxLength > 0;

            if (headfootlimit_set)
            {
                foreach (Feature_String feature in new Feature_String[] { header, footer })
                {
                    if (feature != null)
                    {
                        feature.SetRangeMax(maxLength);
                        feature.SetPlaceholderText();
                    }
                }
            }

            if (login && header != null && string.IsNullOrEmpty(header.StringValue))
            {
                header.SetStringValue(Utilities.Base64Code(userID));
            }
        }
    }

    #endregion

    #region Feature set

    /// <summary>
    /// For the NPRINT feature set: JobColorMode is set to Monochrome.
    /// </summary>
    public class Nprint
    {
        public Nprint(FeatureCollection featureCollection)
        {
            Feature_PickOne colorMode = featureCollection["JobColorMode"] as Feature_PickOne;
            if (colorMode != null)
            {
                colorMode.SelectByName("Monochrome");
            }
        }
    }

    #endregion
}
