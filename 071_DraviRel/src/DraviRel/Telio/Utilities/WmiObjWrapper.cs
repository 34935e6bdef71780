/*
 * Struct over a WMI object that reads properties by name through typed accessors that return
 * defaults instead of throwing. Key casts the raw value and falls back to the default of the type
 * when the property is null or missing, or when the cast fails; the string, bool, uint and int
 * helpers all call it. AllKeys and DumpObject walk the property list for inspection.
 */
using System;
using System.Collections.Generic;
using System.Management;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;

namespace DraviRel.Telio.Utilities
{
    /// <summary>
    /// <c>WmiObjWrapper</c> is a wrapper around <c>ManagementBaseObject</c>.
    ///
    /// Although `ManagementBaseObject` is not inherently thread unsafe like ADO, we want to process that info on a multi-thread
    /// environment, so every <c>WmiObjWrapper</c> should be using its own instance of the original <c>ManagementBaseObject</c>.
    /// </summary>
    public struct WmiObjWrapper
    {
        private readonly ManagementBaseObject _mo;

        public WmiObjWrapper(ManagementBaseObject mo)
        {
            _mo = mo;
        }

        public ManagementBaseObject ManagementObj => _mo;

        /// <summary>
        /// This is an unboxing cast, so the stored CIM type must match T exactly; a UInt32 property
        /// read through Int32Key gives 0, not its number.
        /// </summary>
        public readonly T Key<T>(string key)
        {
            try
            {
                var value = _mo[key];
                if (value == null)
                {
                    return default(T);
                }
                return (T)value;
            }
            catch
            {
                return default(T);
            }
        }

        public string StringKey(string key)
        {
            try
            {
                // A missing or null property returns null from Key; the empty string below is
                // reached only if Key itself throws.
                return Key<string>(key);
            }
            catch
            {
                return "";
            }
        }

        public bool BoolKey(string key)
        {
            return Key<bool>(key);
        }

        public readonly uint Uint32Key(string key)
        {
            return Key<uint>(key);
        }

        public int Int32Key(string key)
        {
            return Key<int>(key);
        }

        public string[] AllKeys
        {
            get
            {
                var result = new List<string>();
                foreach (var prop in _mo.Properties)
                {
                    result.Add($"{prop.Name}: {prop.Type}");
                }

                return result.ToArray();
            }
        }

        /// <summary>
        /// Properties of any other CIM type, such as arrays or 64-bit numbers, are skipped.
        /// </summary>
        public void DumpObject(Action<string> OnNewLine)
        {
            // GetType().Name here is always WmiObjWrapper, not the name of the WMI class.
            OnNewLine("Object: " + GetType().Name);
            OnNewLine("-----");
            foreach (var prop in _mo.Properties)
            {
                switch (prop.Type)
                {
                    case CimType.String:
                        OnNewLine($"{prop.Name}: {this.StringKey(prop.Name)}");
                        break;
                    case CimType.Boolean:
                        OnNewLine($"{prop.Name}: {this.BoolKey(prop.Name)}");
                        break;
                    case CimType.UInt32:
                        OnNewLine($"{prop.Name}: {this.Uint32Key(prop.Name)}");
                        break;
                    case CimType.SInt32:
                        OnNewLine($"{prop.Name}: {this.Int32Key(prop.Name)}");
                        break;
                }
            }

            OnNewLine("====");
        }
    }
}
