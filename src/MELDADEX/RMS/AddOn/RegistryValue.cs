/*
 * Reads and writes string values under HKEY_LOCAL_MACHINE and manages hook entries kept as subkeys
 * of a Hooks key. CheckHookExists scans those subkeys in order, comparing each ObjectName with a
 * given hook, and reports the path and index of the matching or first empty slot. AddHook and
 * RemoveHook build on that search and write hook fields through CopyHookDataToKey.
 * AddHookAtThisLocation also raises the Hooks key's Count when the slot it used lies past it. Each
 * method opens and closes its own keys, so no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Data;
using MELDADEX.APP.Common;
using MELDADEX.RMSPOP.DB;


namespace MELDADEX.RMS.AddOn
{
    public class RegistryValue
    {
        /// <summary>
        /// Name of the value on the Hooks key that AddHookAtThisLocation increments and
        /// CheckHookExists uses as its scan limit.
        /// </summary>
        private const string strCOUNT = "Count";
        private const string strHOOK = "Hook";
        private const string strOBJECTNAME = "ObjectName";
        private const string strCAPTION = "Caption";
        private const string strDESCRIPTION = "Description";
        private const string strHOOKTYPE = "HookType";
        private const string strPARAMETER = "Parameter";
        /// <summary>
        /// Each hook slot is a subkey of this key under HKEY_LOCAL_MACHINE.
        /// </summary>
        private const string strHOOKPATH = "SOFTWARE\\Microsoft\\Retail Management System\\Store Operations\\Hooks";
        private const string strSTOREOPERATIONS = "SOFTWARE\\Microsoft\\Retail Management System\\Store Operations";
        private const string strHQ = "SOFTWARE\\Microsoft\\Retail Management System\\Headquarters";

        //Method: GetData 
        //Parameter: KeyLocation(eg: SOFTWARE\\Microsoft\\Retail Management System\\Store Operations), Value(eg:3)
        //Function: Return value string under Key location is value, if no value, return empty string
        public static string GetData(string Key, string strValue)
        {
            RegistryKey LocalMachineRegistry;
            string retVal;
            if (strValue.Equals(""))
            {
                return "";
            }

            // A missing key gives null here and an empty result. A missing value gives null from
            // GetValue, so the result can still be null. A value that is not a string makes the
            // cast throw.
            LocalMachineRegistry = Registry.LocalMachine.OpenSubKey(Key, true);
            if (LocalMachineRegistry == null)
            {
                return "";
            }
            retVal = (string)LocalMachineRegistry.GetValue(strValue); 
            LocalMachineRegistry.Close();
            return retVal;

        }

        public static void SetValueAndData(string Key, string strValue, string strData)
        {
            RegistryKey LocalMachineRegistry;
            if (strValue.Equals(""))
            {
                return;
            }

            // If the key is missing, OpenSubKey returns null and SetValue then throws. Passing a
            // string stores a string value.
            LocalMachineRegistry = Registry.LocalMachine.OpenSubKey(Key, true);
            LocalMachineRegistry.SetValue(strValue, strData);
            LocalMachineRegistry.Close();
        }

        #region Method
            /// <summary>
            /// Overwrites the five hook fields on an existing subkey. It returns true whenever it
            /// finishes, because any failure throws instead.
            /// </summary>
            public static bool CopyHookDataToKey(string  strKeyPath, Hook objHook)            
            {
                RegistryKey objHookPathKey = Registry.LocalMachine.OpenSubKey(strKeyPath, true);
                objHookPathKey.SetValue(strCAPTION, objHook.Caption);
                objHookPathKey.SetValue(strDESCRIPTION, objHook.Description);
                objHookPathKey.SetValue(strOBJECTNAME, objHook.ObjectName);
                // SetValue stores an Int32 as a DWORD, but an Int16 is not an Int32, so this
                // number is written in its string form.
                objHookPathKey.SetValue(strHOOKTYPE , Convert.ToInt16(objHook.HookType));
                objHookPathKey.SetValue(strPARAMETER,objHook.Parameter);
                objHookPathKey.Close();
                return true;
            }

            public static bool AddHookAtThisLocation(string strKeyPath, Hook objHook, Int16 Index)
            {
                //Can't copy information of this hook, return flag
                if (CopyHookDataToKey(strKeyPath, objHook) == false)
                {
                    return false;
                }

                //Get the total number of hook in the hook path key
                RegistryKey objHookPathKey = Registry.LocalMachine.OpenSubKey(strHOOKPATH, true);
                // A missing Count comes back as null, which Convert.ToInt16 turns into 0.
                Int16 shortCount = Convert.ToInt16(objHookPathKey.GetValue(strCOUNT));

                // Count grows by one only when the slot lies past it. With Count 3, Index 3 raises
                // it to 4, while Index 1 leaves it at 3.
                if (shortCount < Index + 1)
                {
                    shortCount++;
                    objHookPathKey.SetValue(strCOUNT, shortCount);
                }

                objHookPathKey.Close();
                return true;
            }

            public  static bool AddHook(Hook objHook)
            {
                bool blFlag = false;
                string strHookPath = "";
                Int16 shortHookIndex = 0;
                bool blIsHookAlreadyExists = false;
                Hook newhook = new Hook();
                // The first search looks for an entry whose ObjectName matches. A match returns
                // true at once and leaves the entry as it is.
                CheckHookExists(objHook, out strHookPath, out shortHookIndex, out blIsHookAlreadyExists);

                if (blIsHookAlreadyExists == true)
                {
                    return true;
                }
                else
                {
                    //Get the empty spot to add this hook
                    CheckHookExists(newhook, out strHookPath, out shortHookIndex, out blIsHookAlreadyExists);

                    if (shortHookIndex >= 0)
                    {
                        // The hook is written into the slot found by the second search, and Count
                        // may grow to cover that slot.
                        if (AddHookAtThisLocation(strHookPath, objHook, shortHookIndex) == false)
                        {
                            blFlag = false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Index -1 means no match and no free slot. Nothing is written.
                        return false;
                    }
                }
                // Reached only when AddHookAtThisLocation returns false, so the result is false.
                return blFlag;

                
            }

            public  static bool RemoveHook(Hook objHook)
            {
                string strHookPath ="";
                Int16 shortHookIndex = 0;
                bool blIsHookAlreadyExists = false;

                Hook hookEmpty = new Hook();
                CheckHookExists(objHook, out strHookPath, out shortHookIndex, out blIsHookAlreadyExists);
                // A match always comes back with Index of at least 1, because CheckHookExists
                // raises position 0 to 1, so any found hook passes this test.
                if (blIsHookAlreadyExists && shortHookIndex > 0)
                {
                    // Removal overwrites the slot's fields with those of a new Hook instead of
                    // deleting the subkey. Every path in this method returns true.
                    if (CopyHookDataToKey(strHookPath,hookEmpty) == false)
                    {
                        return true;
                    }
                    else
                    {
                        return true;
                    
                    }
                }
                return true;
            }
            
        #endregion

        #region Search
            /// <summary>
            /// Matching sets FlagExists to true with Index i, and position 0 is raised to 1. An
            /// empty ObjectName sets FlagExists to false with that slot's path and Index i.
            /// Otherwise Index is -1, the path is empty and the method returns false.
            /// </summary>
            public static bool CheckHookExists(Hook objHook,out string strLocatedKeyPath, out Int16 Index, out bool FlagExists)
            {
                Int16 shortCount = 0;
                string[] strHookList;
                RegistryKey objRegistryHookKey;

                #region Return Key List

                //Return string list of Key default under Hooks
                RegistryKey objHookPath = Registry.LocalMachine.OpenSubKey(strHOOKPATH);
                // Count is read before the subkeys are listed and bounds the scan below.
                shortCount = Convert.ToInt16(objHookPath.GetValue(strCOUNT));
                strHookList = objHookPath.GetSubKeyNames();
                objHookPath.Close();
                #endregion

                #region Compare Name

                FlagExists = false;
                strLocatedKeyPath = "";
                Index = 0;
                for (Int16 i = 0; i < strHookList.Length; i++)
                {
                    strLocatedKeyPath = strHOOKPATH + "\\" + strHookList[i];                    
                    Index = i;
                    objRegistryHookKey = Registry.LocalMachine.OpenSubKey(strLocatedKeyPath);
                    
                    // ToString on GetValue's result throws if a subkey has no ObjectName value.
                    string strName = objRegistryHookKey.GetValue(strOBJECTNAME).ToString();
                    objRegistryHookKey.Close();

                    // The scan stops at the first subkey that matches or is empty, so a matching
                    // subkey listed after an empty one is never reached.
                    if (strName.Equals(objHook.ObjectName))
                    {
                        if (Index == 0) Index++;
                        FlagExists = true;
                        return true;
                    }
                    else if (strName.Length == 0)
                    {
                        return true;
                    }
                    else if (i > shortCount)
                    {
                        //No match and no empty spot
                        Index = -1;
                        strLocatedKeyPath = "";
                        return false;

                    }
                
                }
 
                #endregion
                
                // Reached when the list ends with no match and no empty slot.
                Index = -1;
                strLocatedKeyPath = "";
                return false;
            }
        #endregion
    }
}
