/*
 * A SOAP client for a remote licensing and authentication web service, built on
 * SoapHttpClientProtocol. Each public operation carries document/literal, wrapped SOAP metadata,
 * but its body does not call Invoke itself. Instead it hands a string key and its arguments to
 * Evaluate, if the operation returns a value, or to Execute, if it returns void. Both of those
 * prepend the client instance to the arguments and pass them to the engine from
 * ManifestResourceProvider, together with that provider's resource stream. The constructor runs
 * one such keyed call before any operation can be used.
 */
using System;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

/// <summary>
/// Binds the class to the service's SOAP binding, so the namespace here must match ServiceNamespace
/// for the operation attributes below to describe the same service.
/// </summary>
[WebServiceBinding(Namespace = "http://infralution.com/webservices", Name = "AuthenticationServiceSoap")]
internal sealed class AuthenticationServiceClient : SoapHttpClientProtocol {

    /// <summary>
    /// Shared by every operation attribute as the request and response namespace and as the prefix
    /// of each SOAP action. The attribute arguments concatenate it at compile time, which is why it
    /// must stay a const.
    /// </summary>
    private const string ServiceNamespace = "http://infralution.com/webservices";

    public AuthenticationServiceClient() {
        // Runs during construction, so whatever the initialization key sets up is in place before
        // the caller can reach any operation.
        this.Initialize();
    }

    /// <summary>
    /// The SOAP action is the namespace plus "/Authenticate". Wrapped style places productName,
    /// sessionKey and encryptedArgs as child elements inside one element named after the operation.
    /// The base64Binary data type sends the byte arrays, and reads the result, as base64 text.
    /// </summary>
    [SoapDocumentMethod(ServiceNamespace + "/Authenticate", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    [return: XmlElement(DataType = "base64Binary")]
    public byte[] Authenticate(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs) {
        return (byte[])this.Evaluate("^$1lLOcYci", productName, sessionKey, encryptedArgs);
    }

    [SoapDocumentMethod(ServiceNamespace + "/Deauthenticate", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public bool Deauthenticate(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs) {
        // The cast unboxes the engine's result. A null result throws NullReferenceException and a
        // boxed non-bool throws InvalidCastException, so callers get no false default.
        return (bool)this.Evaluate("MA2DCOcYci", productName, sessionKey, encryptedArgs);
    }

    [SoapDocumentMethod(ServiceNamespace + "/GetProductInfo", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    [return: XmlElement(DataType = "base64Binary")]
    public byte[] GetProductInfo(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs) {
        return (byte[])this.Evaluate("?0R]AOcYci", productName, sessionKey, encryptedArgs);
    }

    [SoapDocumentMethod(ServiceNamespace + "/GetAuthenticationData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    [return: XmlElement(DataType = "base64Binary")]
    public byte[] GetAuthenticationData(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs) {
        return (byte[])this.Evaluate("s6>r:OcYci", productName, sessionKey, encryptedArgs);
    }

    [SoapDocumentMethod(ServiceNamespace + "/GetExpiryDate", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public DateTime? GetExpiryDate(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs) {
        // Unlike the bool and int operations, a cast to DateTime? accepts null, so an absent date
        // comes back as null instead of throwing.
        return (DateTime?)this.Evaluate("nJ.CVOcYci", productName, sessionKey, encryptedArgs);
    }

    [SoapDocumentMethod(ServiceNamespace + "/Reauthenticate", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    [return: XmlElement(DataType = "base64Binary")]
    public byte[] Reauthenticate(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs) {
        return (byte[])this.Evaluate("L?k1lOcYci", productName, sessionKey, encryptedArgs);
    }

    [SoapDocumentMethod(ServiceNamespace + "/IsAuthenticated", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public bool IsAuthenticated(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs) {
        return (bool)this.Evaluate("<\"t[bOcYci", productName, sessionKey, encryptedArgs);
    }

    [SoapDocumentMethod(ServiceNamespace + "/RemainingAuthentications", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public int RemainingAuthentications(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs) {
        // Unboxing to int has the same failure cases as the bool operations: a null result throws
        // rather than yielding zero.
        return (int)this.Evaluate("O;=1KOcYci", productName, sessionKey, encryptedArgs);
    }

    /// <summary>
    /// The setter and delete operations add a separate signature array after encryptedArgs and
    /// return nothing, so they go through Execute. Their argument order, with signature last, is
    /// the order the engine receives after the client instance.
    /// </summary>
    [SoapDocumentMethod(ServiceNamespace + "/SetAuthenticationLimits", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public void SetAuthenticationLimits(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs, [XmlElement(DataType = "base64Binary")] byte[] signature) {
        this.Execute(",Sl`4OcYci", productName, sessionKey, encryptedArgs, signature);
    }

    [SoapDocumentMethod(ServiceNamespace + "/SetExpiryDate", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public void SetExpiryDate(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs, [XmlElement(DataType = "base64Binary")] byte[] signature) {
        this.Execute("o,!aZOcYci", productName, sessionKey, encryptedArgs, signature);
    }

    [SoapDocumentMethod(ServiceNamespace + "/DeactivateAuthentication", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public void DeactivateAuthentication(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs, [XmlElement(DataType = "base64Binary")] byte[] signature) {
        this.Execute("KFjK9OcYci", productName, sessionKey, encryptedArgs, signature);
    }

    [SoapDocumentMethod(ServiceNamespace + "/DeactivateLicenseKey", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public void DeactivateLicenseKey(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs, [XmlElement(DataType = "base64Binary")] byte[] signature) {
        this.Execute(";@o1\\OcYci", productName, sessionKey, encryptedArgs, signature);
    }

    [SoapDocumentMethod(ServiceNamespace + "/SetAuthenticationData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public void SetAuthenticationData(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs, [XmlElement(DataType = "base64Binary")] byte[] signature) {
        this.Execute("lk,SMOcYci", productName, sessionKey, encryptedArgs, signature);
    }

    [SoapDocumentMethod(ServiceNamespace + "/DeleteAuthentication", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public void DeleteAuthentication(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs, [XmlElement(DataType = "base64Binary")] byte[] signature) {
        this.Execute("\\It6pOcYci", productName, sessionKey, encryptedArgs, signature);
    }

    [SoapDocumentMethod(ServiceNamespace + "/DeleteLicenseKey", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public void DeleteLicenseKey(string productName, string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs, [XmlElement(DataType = "base64Binary")] byte[] signature) {
        this.Execute("9+mSWOcYci", productName, sessionKey, encryptedArgs, signature);
    }

    [SoapDocumentMethod(ServiceNamespace + "/GetAuthenticationRecords", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    [return: XmlElement(DataType = "base64Binary")]
    public byte[] GetAuthenticationRecords(string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedArgs, [XmlElement(DataType = "base64Binary")] byte[] signature) {
        // This operation takes no productName, so the engine receives the client, sessionKey,
        // encryptedArgs and signature, one argument fewer than the product-scoped reads.
        return (byte[])this.Evaluate(")&&@&OcYci", sessionKey, encryptedArgs, signature);
    }

    [SoapDocumentMethod(ServiceNamespace + "/UploadAuthenticationRecords", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public void UploadAuthenticationRecords(string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedData, [XmlElement(DataType = "base64Binary")] byte[] signature) {
        this.Execute("infocOcYci", sessionKey, encryptedData, signature);
    }

    [SoapDocumentMethod(ServiceNamespace + "/ExchangeConfigurationKeys", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public string ExchangeConfigurationKeys(string licenseTrackerKey) {
        // The only operation with a single plain string argument and no byte arrays; the engine's
        // result is cast straight to string, so null passes through unchanged.
        return (string)this.Evaluate("52VTjOcYci", licenseTrackerKey);
    }

    [SoapDocumentMethod(ServiceNamespace + "/Configure", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public void Configure(string sessionKey, [XmlElement(DataType = "base64Binary")] byte[] encryptedData, [XmlElement(DataType = "base64Binary")] byte[] signature) {
        this.Execute("O5H1fOcYci", sessionKey, encryptedData, signature);
    }

    private void Initialize() {
        // Called with no arguments, so WithThis produces a one-element array holding only this
        // client.
        this.Execute("42dJOOcYci");
    }

    /// <summary>
    /// Builds the argument array the engine receives, with the client always at index 0 ahead of
    /// the caller's arguments.
    /// </summary>
    private object[] WithThis(object[] arguments) {
        object[] values = new object[arguments.Length + 1];
        values[0] = this;
        // CopyTo starts at index 1 and keeps order. For example, the three arguments (sessionKey,
        // encryptedData, signature) become a four-element array: [this, sessionKey, encryptedData,
        // signature]. An empty array yields [this].
        arguments.CopyTo(values, 1);
        return values;
    }

    private object Evaluate(string key, params object[] arguments) {
        // Both the engine and the resource stream are requested from ManifestResourceProvider on
        // every call; this class stores neither, so any reuse between calls depends on that
        // provider. The object returned is passed back unconverted for the caller's cast.
        return ManifestResourceProvider.GetEngine().Evaluate(ManifestResourceProvider.GetResourceStream(), key, this.WithThis(arguments));
    }

    private void Execute(string key, params object[] arguments) {
        // Same path as Evaluate, but for void operations and the constructor's initialization; any
        // result the engine produces is not returned.
        ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), key, this.WithThis(arguments));
    }
}
