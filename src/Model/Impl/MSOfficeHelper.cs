/*
 * Reads the installed Office application's version from the registry and turns it into a display
 * label and a default document extension. GetOfficeVersion opens "<type>.Application\CurVer" under
 * HKEY_CLASSES_ROOT, parses the number after the last dot and maps it to a label.
 * GetOfficeExtension calls it only for that number and picks the binary or XML-based extension
 * from it.
 */
using Microsoft.Win32;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;
using System;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Impl
{
	public static class MSOfficeHelper
	{
        public static string GetOfficeVersion(OfficeDocumentTypeEnum officeDocumentType, out int versionNumber)
        {
            // 99 is what callers get when no key, no value or no parsable number is found, so a
            // check against 12 treats an undetectable installation as a current one.
            versionNumber = 99;

            // The enum name forms the ProgID, e.g. Word gives "Word.Application"; a missing key
            // ends in the empty label.
            RegistryKey word = Registry.ClassesRoot.OpenSubKey(string.Format("{0}.Application", officeDocumentType));
            if (word != null)
            {
                RegistryKey currVer = word.OpenSubKey(@"CurVer");
                if (currVer != null)
                {
                    // An empty name reads the key's default value, which holds a versioned ProgID
                    // such as "Word.Application.16".
                    object verObj = currVer.GetValue(@"");
                    if (verObj != null)
                    {
                        try
                        {
                            string aa = verObj.ToString();
                            // "Word.Application.16" gives 16 and the label "2016". If the tail is
                            // not a number, Convert throws before assigning, so versionNumber
                            // stays 99 and the catch falls through to the empty label.
                            versionNumber = Convert.ToInt32(aa.Substring(aa.LastIndexOf(".") + 1));
                            if (versionNumber == 7)
                            {
                                return @"97";
                            }
                            if (versionNumber == 8)
                            {
                                return @"98";
                            }
                            else if (versionNumber == 9)
                            {
                                return @"2000";
                            }
                            else if (versionNumber == 10)
                            {
                                return @"XP";
                            }
                            else if (versionNumber == 11)
                            {
                                return @"2003";
                            }
                            else if (versionNumber == 12)
                            {
                                return @"2007";
                            }
                            else if (versionNumber == 14)
                            {
                                return @"2010";
                            }
                            else if (versionNumber == 15)
                            {
                                return @"2013";
                            }
                            else if (versionNumber == 16)
                            {
                                return @"2016";
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            // Also reached for parsed numbers with no label, such as 13, in which case
            // versionNumber keeps the parsed value.
            return string.Empty;
        }

        public static string GetOfficeExtension(OfficeDocumentTypeEnum officeDocumentType)
        {
            int versionNumber;
            GetOfficeVersion(officeDocumentType, out versionNumber);
            if (officeDocumentType == OfficeDocumentTypeEnum.Word)
            {
                // Below 12 selects the binary format, so the default 99 yields ".docx".
                if (versionNumber < 12)
                {
                    return ".doc";
                }

                return ".docx";
            }

            if (officeDocumentType == OfficeDocumentTypeEnum.Excel)
            {
                if (versionNumber < 12)
                {
                    return ".xls";
                }

                return ".xlsx";
            }
            // Any document type other than Word or Excel gets no extension, whatever the version.
            return string.Empty;
        }

    }
}
