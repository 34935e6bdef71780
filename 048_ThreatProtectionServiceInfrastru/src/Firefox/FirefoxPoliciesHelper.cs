/*
 * Defines the policy shape that turns on Firefox's enterprise root import, and brings an already
 * parsed policies document in line with it. A missing section is built by serializing the typed
 * model to JSON and parsing it back as nodes. A wrong value is overwritten in place.
 */
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ThreatProtectionService.Infrastructure.Firefox;

public static class FirefoxPoliciesHelper
{
    public static FirefoxCertConfig CreateCert() => new()
    {
        policies = new Policies
        {
            Certificates = new Certificates
            {
                ImportEnterpriseRoots = true
            }
        }
    };

    private static JsonNode? GetObjectAsJsonNode(this object inst) =>
        JsonNode.Parse(JsonSerializer.Serialize(inst));

    /// <summary>
    /// this will iterate policies.policies.Certificates and modifies fields
    /// so that it matches <see cref="CreateCert"/>
    /// </summary>
    /// <returns><see langword="true"/> if any changes were made</returns>
    public static bool ChangesMade(JsonNode? policies)
    {
        var libCerts = CreateCert();
        // Despite its name, this holds the top-level policies object, and Certificates is looked
        // up beneath it.
        var certificatesNode = policies?["policies"];
        if (certificatesNode?["Certificates"] is null)
        {
            certificatesNode?.AsObject().Add("Certificates", libCerts.policies!.Certificates!.GetObjectAsJsonNode());
            return true;
        }

        if (certificatesNode["Certificates"]!["ImportEnterpriseRoots"] is null)
        {
            certificatesNode["Certificates"]!.AsObject().Add("ImportEnterpriseRoots",
                libCerts.policies!.Certificates!.ImportEnterpriseRoots.GetObjectAsJsonNode());
            return true;
        }

        // Example: a stored false differs from the model's true, so it is replaced and true is
        // returned. A stored true falls through and false is returned.
        if ((bool?)certificatesNode["Certificates"]!["ImportEnterpriseRoots"]! !=
            (bool?)libCerts.policies!.Certificates!.ImportEnterpriseRoots)
        {
            certificatesNode["Certificates"]!["ImportEnterpriseRoots"] =
                (bool?)libCerts.policies.Certificates!.ImportEnterpriseRoots;
            return true;
        }

        return false;
    }
}

public class FirefoxCertConfig
{
    /// <summary>
    /// The lower-case name makes the serialized key match the top-level key of policies.json.
    /// </summary>
    public Policies? policies { get; set; }
}

public class Policies
{
    public Certificates? Certificates { get; set; }
}

public class Certificates
{
    public bool ImportEnterpriseRoots { get; set; }
}
