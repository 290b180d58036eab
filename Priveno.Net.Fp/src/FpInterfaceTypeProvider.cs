/*
 * Maps each framework interface to the one concrete class that implements it, through a static
 * dictionary filled once when the type is first used. ResolveInterfaceToClass answers a single
 * lookup for an instance caller, while the static GetClasses and GetInterfaces list the whole
 * table. Both lists are array copies, so callers cannot change the shared mapping through them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Priveno.Net.Fp
{
    public sealed class FpInterfaceTypeProvider
    {
        public Type ResolveInterfaceToClass(Type interfaceType)
        {
            // The interface check comes before the lookup, so a class type gets an
            // ArgumentException rather than the "Unknown interface" error.
            if (!interfaceType.GetTypeInfo().IsInterface)
            {
                throw new ArgumentException("Must be an interface", nameof(interfaceType));
            }
            if(!InterfaceMappings.ContainsKey(interfaceType)) 
            {
                throw new InvalidOperationException("Unknown interface");
            }
            return InterfaceMappings[interfaceType];
        }

        public static IEnumerable<Type> GetClasses()
        {
            // Dictionary keeps its Values in the same order as its Keys, so the i-th class here
            // matches the i-th interface from GetInterfaces.
            return InterfaceMappings.Values.ToArray();
        }

        public static IEnumerable<Type> GetInterfaces()
        {
            return InterfaceMappings.Keys.ToArray();
        }

        /// <summary>
        /// The collection initializer calls Add for each pair, so listing an interface twice makes
        /// the type initializer throw and every member of this class fail.
        /// </summary>
        private static readonly Dictionary<Type, Type> InterfaceMappings = new Dictionary<Type, Type>
        {
            { typeof(IFpCategory), typeof(FpCategory) },
            { typeof(IFpConfig), typeof(FpConfig) },
            { typeof(IFpExportConnectorRegistration), typeof(FpExportConnectorRegistration) },
            { typeof(IFpContainer), typeof(FpContainer) },
            { typeof(IFpExportConnectorAssignment), typeof(FpExportConnectorAssignment) },
            { typeof(IFpSearchConnectorAssignment), typeof(FpSearchConnectorAssignment) },
            { typeof(IFpCryptoCompProvider), typeof(FpCryptoCompNull) },
            { typeof(IFpDataDef), typeof(FpDataDef) },
            { typeof(IFpDateTime), typeof(FpDateTime) },
            { typeof(IFpDateTimeProvider), typeof(FpDateTimeProvider) },
            { typeof(IFpField), typeof(FpField) },
            { typeof(IFpFieldDef), typeof(FpFieldDef) },
            { typeof(IFpFieldTypeDef), typeof(FpFieldTypeDef) },
            { typeof(IFpForm), typeof(FpForm) },
            { typeof(IFpFormDef), typeof(FpFormDef) },
            { typeof(IFpListItem), typeof(FpListItem) },
            { typeof(IFpProperty), typeof(FpProperty) },
            { typeof(IFpPrintDef), typeof(FpPrintDef) },
            { typeof(IFpRoleAllocation), typeof(FpRoleAllocation) },
            { typeof(IFpRsaSignature), typeof(FpRsaSignature) },
            { typeof(IFpSectionDef), typeof(FpSectionDef) },
            { typeof(IFpServerConfig), typeof(FpServerConfig) },
            { typeof(IFpSetting), typeof(FpSetting) },
            { typeof(IFpSettingTemplate), typeof(FpSettingTemplate) },
            { typeof(IFpResultSet), typeof(FpResultSet) },
            { typeof(IFpRecord), typeof(FpRecord) },
            { typeof(IFpRecordField), typeof(FpRecordField) },
        };
    }
}
