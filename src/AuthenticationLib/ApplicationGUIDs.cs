/*
 * Holds the identifiers of client applications as uppercase hyphenated GUID strings, grouped in
 * one class so callers can refer to them by name.
 */
namespace AuthenticationLib
{
    /// <summary>
    /// The fields are public static and neither const nor readonly, so any code can reassign them
    /// at run time.
    /// </summary>
    public class ApplicationGUIDs
    {
        public static string SUDO = "5E881AEA-873B-4D5A-BB77-0E7D6B4591F6";
        public static string SITEC_CONFIGURATOR = "A732C844-4407-475E-A9DE-16D54529C98F";
        public static string CONNECTED_FLEET_WEB = "56DDE13C-6512-4F7A-810B-16E343A3AF8F";
        public static string CONNECTED_FLEET_ANDROID = "474175ED-F14C-4A06-85D8-65AD7E95013B";
        public static string CONNECTED_FLEET_IOS = "A0FE0678-76D6-484A-B6F8-7B795335472F";
        public static string ALARMMONITOR = "7FA12980-506C-4B4E-BAFF-53AEFFC3B4BC";
        public static string EMEREC_MOBILE_ANDROID = "C8E0F9B7-8E34-4F61-BBFF-8413A8C594EE";
        public static string EMEREC_MOBILE_IOS = "DD229533-FFAA-4090-B793-463AD9071573";
        public static string ACCOUNT_MANAGEMENT = "0D6BD6DE-E8EF-488B-9622-A345C4DB484C";
        public static string IOT_REST_API = "7FDB1FAF-3E95-45C1-BB05-D4240FDABC75";
        public static string MOBILE_ADMINISTRATION = "560B827D-9E12-401F-99A9-E2A17AFE2E5D";
        public static string HEALTH_CHECK = "5B36491B-4E83-4AD0-91D7-F5B336EA85BA";
        public static string CONNECTED_FLEET_MAINTENANCE = "8D262F3A-3C8D-4945-A86F-4E8CFD66610C";
        public static string _DEPRECATED_EMEREC_WEB = "3691D242-4F32-43FB-B0E0-77678939536D";
    }
}
