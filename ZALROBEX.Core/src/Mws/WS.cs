/*
 * Calls the data service over SOAP with document-literal, wrapped messages. Each method packs its
 * arguments into an object array in parameter order and passes it, with its own name, to Invoke.
 * The base class uses that method's attributes to build the request, adds AuthHeaderValue as a
 * header, sends the request to the address in Url, and returns the reply's values, the first of
 * which is the result. Every call except GetWS also sends userName and password in the body, next
 * to the header. Each call is synchronous and blocks the calling thread until the reply arrives or
 * the request times out.
 */
using System;
using System.Data;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace ZALROBEX.Core.Mws
{
    /// <summary>
    /// SOAP client of the data service (ws.asmx), in the form a wsdl-generated proxy has: one
    /// method per web method, each sending the AuthHeader SOAP header when AuthHeaderValue is set.
    /// Parameters travel as child elements named like the parameters below, in the
    /// http://tempuri.org/ namespace, and the reply is read from NameResponse/NameResult.
    /// </summary>
    [WebServiceBinding(Name = "WSSoap", Namespace = "http://tempuri.org/")]
    public class WS : SoapHttpClientProtocol
    {
        /// <summary>
        /// One value serves every later call on this instance until it is replaced. The attributes
        /// below name this property as a string, so renaming it breaks all of them.
        /// </summary>
        public AuthHeader AuthHeaderValue { get; set; }

        /// <summary>
        /// Takes no body parameters, so the service can identify the caller only from the header,
        /// if one is set.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetWS", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int GetWS()
        {
            // Invoke looks up this method's SOAP settings by the name string, so the string and
            // the C# method name must change together.
            object[] results = this.Invoke("GetWS", new object[0]);
            // results[0] holds the deserialized return value. The unboxing cast throws
            // InvalidCastException for any type other than int.
            return (int)results[0];
        }

        /// <summary>
        /// Credentials travel in the body as well as in the header. The version string is returned
        /// as received, with no parsing here.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetAssemblyVersion", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetAssemblyVersion(string userName, string password)
        {
            object[] results = this.Invoke("GetAssemblyVersion", new object[] { userName, password });
            return (string)results[0];
        }

        /// <summary>
        /// siteId is a string in this call, unlike most others. Invoke pairs the array with the
        /// parameters by position, so the six values must stay in this order.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/IsUserValid", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int IsUserValid(string siteId, string userName, string password, string deviceModel, string deviceId, bool fromSSOLogin)
        {
            object[] results = this.Invoke("IsUserValid", new object[] { siteId, userName, password, deviceModel, deviceId, fromSSOLogin });
            return (int)results[0];
        }

        /// <summary>
        /// The site list comes back as a DataSet, rebuilt on this side from the schema and rows
        /// carried in the reply.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetSites", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetSites(string userName, string password)
        {
            object[] results = this.Invoke("GetSites", new object[] { userName, password });
            // This is a reference cast, so if results[0] is null the method returns null instead
            // of throwing.
            return (DataSet)results[0];
        }

        /// <summary>
        /// siteId is an int here and is written as a number element ahead of the credential pair.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetInitialInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetInitialInfo(int siteId, string userName, string password)
        {
            object[] results = this.Invoke("GetInitialInfo", new object[] { siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// The answer is unboxed as a bool. deviceId sits between the two ids and the credentials.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/CheckLicense", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool CheckLicense(int userId, int siteId, string deviceId, string userName, string password)
        {
            object[] results = this.Invoke("CheckLicense", new object[] { userId, siteId, deviceId, userName, password });
            return (bool)results[0];
        }

        /// <summary>
        /// userId comes before siteId here and in most calls that take both. Swapping two int
        /// values would still compile but would send each value in the other's element.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetShiftTemplates", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetShiftTemplates(int userId, int siteId, string userName, string password)
        {
            object[] results = this.Invoke("GetShiftTemplates", new object[] { userId, siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Takes only the site and the credentials, and returns whatever DataSet the reply carries.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetLocationWithScope", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetLocationWithScope(int siteId, string userName, string password)
        {
            object[] results = this.Invoke("GetLocationWithScope", new object[] { siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// No result is read, but the call still waits for the reply. An error returned by the
        /// service surfaces as a SoapException.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UpdateScheduleByShiftTemplate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void UpdateScheduleByShiftTemplate(int userId, int siteId, int shiftTemplateId, string clientTime, string userName, string password)
        {
            // clientTime is sent as a string, so its format is set by the caller, not by the
            // serializer.
            this.Invoke("UpdateScheduleByShiftTemplate", new object[] { userId, siteId, shiftTemplateId, clientTime, userName, password });
        }

        /// <summary>
        /// The outgoing DataSet is written with its schema. locationPageId is a long and travels as
        /// a 64-bit number.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UpdateDA", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet UpdateDA(DataSet data, int userId, int siteId, long locationPageId, string userName, string password)
        {
            object[] results = this.Invoke("UpdateDA", new object[] { data, userId, siteId, locationPageId, userName, password });
            // The returned DataSet is a new object deserialized from the reply. The DataSet passed
            // in is not updated by this call.
            return (DataSet)results[0];
        }

        /// <summary>
        /// The DataSet is the fourth argument, after clientTime. shiftTemplateMode is a plain int
        /// and is not checked against any enum on this side.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetDA2", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetDA2(int userId, int siteId, string clientTime, DataSet data, int shiftTemplateMode, string userName, string password)
        {
            object[] results = this.Invoke("GetDA2", new object[] { userId, siteId, clientTime, data, shiftTemplateMode, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Sends a DataSet and the site, and returns the DataSet in the reply. No user id is
        /// passed.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UpdateCheckPoints", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet UpdateCheckPoints(DataSet data, int siteId, string userName, string password)
        {
            object[] results = this.Invoke("UpdateCheckPoints", new object[] { data, siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// The bool reply is unboxed directly. If Invoke throws, the exception reaches the caller
        /// instead of a false result.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UpdateWifiInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UpdateWifiInfo(DataSet data, string userName, string password)
        {
            object[] results = this.Invoke("UpdateWifiInfo", new object[] { data, userName, password });
            return (bool)results[0];
        }

        /// <summary>
        /// Same shape as UpdateWifiInfo: a DataSet and the credentials go in, and a bool comes out.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UpdateXps", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UpdateXps(DataSet data, string userName, string password)
        {
            object[] results = this.Invoke("UpdateXps", new object[] { data, userName, password });
            return (bool)results[0];
        }

        /// <summary>
        /// Same shape again. Each of these three calls names its own web method, so each reply is
        /// read from that method's own response element.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadBeaconLog", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UploadBeaconLog(DataSet data, string userName, string password)
        {
            object[] results = this.Invoke("UploadBeaconLog", new object[] { data, userName, password });
            return (bool)results[0];
        }

        /// <summary>
        /// The action URI, the Invoke name and the C# method name must stay identical, because
        /// Invoke finds the method's settings by this name.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetDefaulPreferenceSetting", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetDefaulPreferenceSetting(int siteId, string userName, string password)
        {
            object[] results = this.Invoke("GetDefaulPreferenceSetting", new object[] { siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// siteId is a long in this call. The byte array is decoded from the Base64 text of the
        /// reply element.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetIRDBFile", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public byte[] GetIRDBFile(long siteId, string userName, string password)
        {
            object[] results = this.Invoke("GetIRDBFile", new object[] { siteId, userName, password });
            // This is a reference cast, so a null result gives null rather than an empty array.
            return (byte[])results[0];
        }

        /// <summary>
        /// Uploads a DataSet with the credentials and returns the DataSet in the reply.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadDIR", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet UploadDIR(DataSet data, string userName, string password)
        {
            object[] results = this.Invoke("UploadDIR", new object[] { data, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// The sound bytes are sent as Base64 text, so the request is about a third larger than the
        /// raw data. Nothing is read from the reply.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadSound", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void UploadSound(byte[] sound, long irId, string userName, string password)
        {
            this.Invoke("UploadSound", new object[] { sound, irId, userName, password });
        }

        /// <summary>
        /// fileName and description come before the image bytes. irId is a long, as in UploadSound.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadImg", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void UploadImg(string fileName, string description, byte[] img, long irId, string userName, string password)
        {
            this.Invoke("UploadImg", new object[] { fileName, description, img, irId, userName, password });
        }

        /// <summary>
        /// siteId is a long here, while userId stays an int.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UpdateDP", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UpdateDP(DataSet data, int userId, long siteId, string userName, string password)
        {
            object[] results = this.Invoke("UpdateDP", new object[] { data, userId, siteId, userName, password });
            return (bool)results[0];
        }

        /// <summary>
        /// The device model and id follow the credentials here, unlike IsUserValid, where they come
        /// before them.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetDP", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetDP(int userId, int siteId, string clientTime, string userName, string password, string deviceModel, string deviceId)
        {
            object[] results = this.Invoke("GetDP", new object[] { userId, siteId, clientTime, userName, password, deviceModel, deviceId });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Eight arguments: clientTime and postOrderDate are both strings, and fromSync is a bool.
        /// All must keep this order in the array.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UpdateASD", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet UpdateASD(DataSet data, int userId, int siteId, string clientTime, string postOrderDate, bool fromSync, string userName, string password)
        {
            object[] results = this.Invoke("UpdateASD", new object[] { data, userId, siteId, clientTime, postOrderDate, fromSync, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// eventId is a long, and ppGuid is passed as a string.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadDSPImg", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public long UploadDSPImg(string fileName, string description, byte[] img, long eventId, string ppGuid, string userName, string password)
        {
            object[] results = this.Invoke("UploadDSPImg", new object[] { fileName, description, img, eventId, ppGuid, userName, password });
            // Unboxing to long requires the reply value to be a long. An int would throw even
            // though it would fit.
            return (long)results[0];
        }

        /// <summary>
        /// The DataSet comes first, then the two int ids, then the credentials. The reply is a
        /// DataSet.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadAM", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet UploadAM(DataSet data, int userId, int siteId, string userName, string password)
        {
            object[] results = this.Invoke("UploadAM", new object[] { data, userId, siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// The longest argument list here, with twelve values matched by position. A new parameter
        /// needs an element at the same place in the array.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadAMImg", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void UploadAMImg(string fileName, string memo, byte[] img, long ownerId, int sectorId, string ppGuid, int sectorType, int imgId, int editState, bool isDefault, string userName, string password)
        {
            this.Invoke("UploadAMImg", new object[] { fileName, memo, img, ownerId, sectorId, ppGuid, sectorType, imgId, editState, isDefault, userName, password });
        }

        /// <summary>
        /// barcode is sent as typed, with no trimming here. docCat is a plain int.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetAMDetailByBarcode", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetAMDetailByBarcode(int userId, int siteId, string barcode, int docCat, string userName, string password)
        {
            object[] results = this.Invoke("GetAMDetailByBarcode", new object[] { userId, siteId, barcode, docCat, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// search, completeTask, unassignedTask and docCat sit between the ids and the credentials,
        /// in the same order that GetAMDetail uses.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetAMList", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetAMList(int userId, int siteId, string search, int completeTask, int unassignedTask, int docCat, string userName, string password)
        {
            object[] results = this.Invoke("GetAMList", new object[] { userId, siteId, search, completeTask, unassignedTask, docCat, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Same parameter list as GetAMList, but a separate web method with its own action and
        /// response element.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetAMDetail", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetAMDetail(int userId, int siteId, string search, int completeTask, int unassignedTask, int docCat, string userName, string password)
        {
            object[] results = this.Invoke("GetAMDetail", new object[] { userId, siteId, search, completeTask, unassignedTask, docCat, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Nine arguments. selectedId is the only long, and term is a string sent as given.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetAssetFormFillData", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetAssetFormFillData(int siteId, string term, int retType, int typeId, int sctnId, int docCat, long selectedId, string userName, string password)
        {
            object[] results = this.Invoke("GetAssetFormFillData", new object[] { siteId, term, retType, typeId, sctnId, docCat, selectedId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// selectItemId is a string here, not a number. isLocationSection is sent as a bool
        /// element.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetSelectItemDetail", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetSelectItemDetail(int siteId, string selectItemId, int retType, int docCat, int sctnId, bool isLocationSection, string userName, string password)
        {
            object[] results = this.Invoke("GetSelectItemDetail", new object[] { siteId, selectItemId, retType, docCat, sctnId, isLocationSection, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// assetId and entityId are longs. The bool answer is unboxed from the reply.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/ExistedAssetTagNumber", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool ExistedAssetTagNumber(int siteId, string tagNumber, long assetId, long entityId, string userName, string password)
        {
            object[] results = this.Invoke("ExistedAssetTagNumber", new object[] { siteId, tagNumber, assetId, entityId, userName, password });
            return (bool)results[0];
        }

        /// <summary>
        /// Looks up by checkPointId alone, with no site id.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetEntityInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetEntityInfo(int checkPointId, string userName, string password)
        {
            object[] results = this.Invoke("GetEntityInfo", new object[] { checkPointId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Same arguments as GetEntityInfo, sent to a different web method.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetEvidenceInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetEvidenceInfo(int checkPointId, string userName, string password)
        {
            object[] results = this.Invoke("GetEvidenceInfo", new object[] { checkPointId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Takes the site and the credentials, and returns a DataSet.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetInspectionData", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetInspectionData(int siteId, string userName, string password)
        {
            object[] results = this.Invoke("GetInspectionData", new object[] { siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// typeId comes before term. Both search calls use this order.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/SearchEntity", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet SearchEntity(int siteId, int typeId, string term, string userName, string password)
        {
            object[] results = this.Invoke("SearchEntity", new object[] { siteId, typeId, term, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Same shape as SearchEntity, with its own action and response element.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/SearchEvidence", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet SearchEvidence(int siteId, int typeId, string term, string userName, string password)
        {
            object[] results = this.Invoke("SearchEvidence", new object[] { siteId, typeId, term, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// User and site ids, then the credentials. A DataSet comes back.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetEntityData", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetEntityData(int userId, int siteId, string userName, string password)
        {
            object[] results = this.Invoke("GetEntityData", new object[] { userId, siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// The DataSet is sent after the two ids here, unlike the upload calls, which send it
        /// first.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetEntitySearchResults", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetEntitySearchResults(int userId, int siteId, DataSet data, string userName, string password)
        {
            object[] results = this.Invoke("GetEntitySearchResults", new object[] { userId, siteId, data, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Adds entityTypeId before the DataSet. Otherwise it is the same as
        /// GetEntitySearchResults.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetEntitySearchResults2", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetEntitySearchResults2(int userId, int siteId, int entityTypeId, DataSet data, string userName, string password)
        {
            object[] results = this.Invoke("GetEntitySearchResults2", new object[] { userId, siteId, entityTypeId, data, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Both entity ids are ints here, and no DataSet is sent.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetEntitySearchIRs", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetEntitySearchIRs(int userId, int siteId, int entityTypeId, int entityId, string userName, string password)
        {
            object[] results = this.Invoke("GetEntitySearchIRs", new object[] { userId, siteId, entityTypeId, entityId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// The only call that returns a DateTime. It is unboxed from the value the serializer
        /// parsed from the reply.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/PostOrderDate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DateTime PostOrderDate(int siteId, string userName, string password)
        {
            object[] results = this.Invoke("PostOrderDate", new object[] { siteId, userName, password });
            return (DateTime)results[0];
        }

        /// <summary>
        /// siteId is a string here. The int result is unboxed from results[0].
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetPostOrderLevel", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int GetPostOrderLevel(string siteId, string userName, string password)
        {
            object[] results = this.Invoke("GetPostOrderLevel", new object[] { siteId, userName, password });
            return (int)results[0];
        }

        /// <summary>
        /// lastUpdated is a DateTime written by the serializer, while siteId is a string. The reply
        /// is raw bytes decoded from Base64.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/ZipPostOrder", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public byte[] ZipPostOrder(DateTime lastUpdated, string siteId, bool siteChanged, string officerName, string userName, string password)
        {
            object[] results = this.Invoke("ZipPostOrder", new object[] { lastUpdated, siteId, siteChanged, officerName, userName, password });
            return (byte[])results[0];
        }

        /// <summary>
        /// Eleven arguments, with the district and call sign names sent next to their ids. The
        /// reply is a string returned as received.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/RosterOn", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string RosterOn(int userId, int siteId, int districtId, string districtName, int callsignId, string callsignName, int shiftId, string deviceId, string ipAddress, string userName, string password)
        {
            object[] results = this.Invoke("RosterOn", new object[] { userId, siteId, districtId, districtName, callsignId, callsignName, shiftId, deviceId, ipAddress, userName, password });
            return (string)results[0];
        }

        /// <summary>
        /// Returns a DataSet rather than the string that RosterOn returns.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/RosterOff", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet RosterOff(int userId, int siteId, string userName, string password)
        {
            object[] results = this.Invoke("RosterOff", new object[] { userId, siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// User and site ids, then the credentials.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/ShiftDropDown", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet ShiftDropDown(int userId, int siteId, string userName, string password)
        {
            object[] results = this.Invoke("ShiftDropDown", new object[] { userId, siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Takes the site only, with no user id.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/DistrictDropDown", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet DistrictDropDown(int siteId, string userName, string password)
        {
            object[] results = this.Invoke("DistrictDropDown", new object[] { siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// districtId and shiftId follow the site id, in the same order as in
        /// OfficerDefaultCallSign.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/CallSignDropDown", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet CallSignDropDown(int userId, int siteId, int districtId, int shiftId, string userName, string password)
        {
            object[] results = this.Invoke("CallSignDropDown", new object[] { userId, siteId, districtId, shiftId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Same argument list as RosterOff, sent to its own web method.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetRosterInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetRosterInfo(int userId, int siteId, string userName, string password)
        {
            object[] results = this.Invoke("GetRosterInfo", new object[] { userId, siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Takes the user id without a site id and unboxes a bool.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/IsRosterOn", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool IsRosterOn(int userId, string userName, string password)
        {
            object[] results = this.Invoke("IsRosterOn", new object[] { userId, userName, password });
            return (bool)results[0];
        }

        /// <summary>
        /// User and site ids, then the credentials. A DataSet comes back.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetScheduledShift", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetScheduledShift(int userId, int siteId, string userName, string password)
        {
            object[] results = this.Invoke("GetScheduledShift", new object[] { userId, siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// The same four ids as CallSignDropDown, in the same order.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/OfficerDefaultCallSign", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet OfficerDefaultCallSign(int userId, int siteId, int districtId, int shiftId, string userName, string password)
        {
            object[] results = this.Invoke("OfficerDefaultCallSign", new object[] { userId, siteId, districtId, shiftId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Same argument list as GetScheduledShift.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetClosestShift", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetClosestShift(int userId, int siteId, string userName, string password)
        {
            object[] results = this.Invoke("GetClosestShift", new object[] { userId, siteId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// Keyed by callSignId alone, with no user or site id.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/CallSignDefaultShiftAndDistrict", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet CallSignDefaultShiftAndDistrict(int callSignId, string userName, string password)
        {
            object[] results = this.Invoke("CallSignDefaultShiftAndDistrict", new object[] { callSignId, userName, password });
            return (DataSet)results[0];
        }

        /// <summary>
        /// version is a string sent as given. The reply is raw bytes decoded from Base64.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetAndroidHelp", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public byte[] GetAndroidHelp(string version, string userName, string password)
        {
            object[] results = this.Invoke("GetAndroidHelp", new object[] { version, userName, password });
            return (byte[])results[0];
        }

        /// <summary>
        /// The long result is unboxed from results[0].
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadFeedback", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public long UploadFeedback(DataSet data, string userName, string password)
        {
            object[] results = this.Invoke("UploadFeedback", new object[] { data, userName, password });
            return (long)results[0];
        }

        /// <summary>
        /// feedbackId is a long, and content is sent as Base64 text. The reply is a bool.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadFeedbackFile", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UploadFeedbackFile(long feedbackId, byte[] content, string userName, string password)
        {
            object[] results = this.Invoke("UploadFeedbackFile", new object[] { feedbackId, content, userName, password });
            return (bool)results[0];
        }

        /// <summary>
        /// Returns void like UploadSound: the reply is awaited but not read.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadLog", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void UploadLog(DataSet data, string userName, string password)
        {
            this.Invoke("UploadLog", new object[] { data, userName, password });
        }

        /// <summary>
        /// deviceId comes after the credentials here. No result is read.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UpdateLogoutInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void UpdateLogoutInfo(string userName, string password, string deviceId)
        {
            this.Invoke("UpdateLogoutInfo", new object[] { userName, password, deviceId });
        }

        /// <summary>
        /// A DataSet and the credentials go in, and a bool comes out.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/ErrorLogUpdate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool ErrorLogUpdate(DataSet data, string userName, string password)
        {
            object[] results = this.Invoke("ErrorLogUpdate", new object[] { data, userName, password });
            return (bool)results[0];
        }

        /// <summary>
        /// Same shape as ErrorLogUpdate, sent to its own web method.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadHelpLog", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UploadHelpLog(DataSet data, string userName, string password)
        {
            object[] results = this.Invoke("UploadHelpLog", new object[] { data, userName, password });
            return (bool)results[0];
        }

        /// <summary>
        /// Same shape again. The bool is unboxed from the reply, and any error from Invoke reaches
        /// the caller as an exception.
        /// </summary>
        [SoapHeader("AuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UpdatePanicData", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UpdatePanicData(DataSet data, string userName, string password)
        {
            object[] results = this.Invoke("UpdatePanicData", new object[] { data, userName, password });
            return (bool)results[0];
        }
    }
}
