using System;

namespace DataViewer
{
    /// <summary>
    /// Class holding vehicle properties, used to fetch and move data between datasource and UI
    /// </summary>
    public class Vehicle
    {
        /// <summary>
        /// String holding the name of the organisation that owns the vehicle.
        /// </summary>
        private string organisationName; 
        /// <summary>
        /// String holding the name of the vehicle. Used for identification.
        /// </summary>
        private string vehicleName;
        /// <summary>
        /// String holding the URL link to photo of the vehicle to use for UI.
        /// </summary>
        private string imageUrl;
        /// <summary>
        /// String holding a reference number for the vehicle.
        /// </summary>
        private string vehicleNumber;
        /// <summary>
        /// String holding the brand of the vehicle
        /// </summary>
        private string brand;
        /// <summary>
        /// String holding the type of vehicle
        /// </summary>
        private string type;
        /// <summary>
        /// String holding the licence plate of the vehicle
        /// </summary>
        private string licensePlate;
        /// <summary>
        /// String holding the device IMEI number on connected CIS module.
        /// </summary>
        private string imei;
        /// <summary>
        /// String holding the assigned serial number of the connected CIS module.
        /// </summary>
        private string moduleNumber;
        /// <summary>
        /// String identifying the SIM card used on thehe connected CIS module.
        /// </summary>
        private string imsi;
        /// <summary>
        /// String describing the type of module connected to the vehicle.
        /// </summary>
        private string moduleType; 

        /// <summary>
        /// Public accessor function for organisationName.
        /// </summary>
        public string OrganisationName { get { return organisationName; } set { organisationName = value; } }
        /// <summary>
        /// Public accessor function for vehicleName.
        /// </summary>
        public string VehicleName { get { return vehicleName; } set { vehicleName = value; } }
        /// <summary>
        /// Public accessor function for imageUrl.
        /// </summary>
        public string ImageUrl { get { return imageUrl; } set { imageUrl = value; } }
        /// <summary>
        /// Public accessor function for vehicleNumber.
        /// </summary>
        public string VehicleNumber { get { return vehicleNumber; } set { vehicleNumber = value; } }
        /// <summary>
        /// Public accessor function for brand.
        /// </summary>
        public string Brand { get { return brand; } set { brand = value; } }
        /// <summary>
        /// Public accessor function for type.
        /// </summary>
        public string Type { get { return type; } set { type = value; } }
        /// <summary>
        /// Public accessor function for licensePlate.
        /// </summary>
        public string LicensePlate { get { return licensePlate; } set { licensePlate = value; } }
        /// <summary>
        /// Public accessor function for imei.
        /// </summary>
        public string Imei { get { return imei; } set { imei = value; } }
        /// <summary>
        /// Public accessor function for moduleNumber.
        /// </summary>
        public string ModuleNumber { get { return moduleNumber; } set { moduleNumber = value; } }
        /// <summary>
        /// Public accessor function for imsi.
        /// </summary>
        public string Imsi { get { return imsi; } set { imsi = value; } }
        /// <summary>
        /// Public accessor function for moduleType.
        /// </summary>
        public string ModuleType { get { return moduleType; } set { moduleType = value; } }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Vehicle() { }
    }
}
