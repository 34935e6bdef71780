/*
 * Signs and checks deep-link query strings with HMAC-SHA256, keyed by a machine secret that is
 * fetched from the meshnet service client and cached. AddSignature appends a sig parameter, and
 * ValidateSignature removes it, recomputes the signature and compares the two.
 */
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using Microsoft.AspNetCore.WebUtilities;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

internal class DeepLinkOriginValidator : IDeepLinkOriginValidator
{
    private const string SignatureArgumentKey = "sig";
    private readonly IMeshnetServiceClient meshnetServiceClient;
    private byte[]? _secretKey;

    public DeepLinkOriginValidator(IMeshnetServiceClient meshnetServiceClient)
    {
        this.meshnetServiceClient = meshnetServiceClient;
    }

    public async Task<string> AddSignature(string query)
    {
        var queryParameters = ParseSortedQueryParameters(query);
        var signature = await GetSignature(queryParameters).ConfigureAwait(false);
        // The signature covers only the parsed parameters, but the original query text is returned
        // unchanged with sig appended.
        return $"{query}&{SignatureArgumentKey}={signature}";
    }

    public async Task<bool> ValidateSignature(string query)
    {
        var queryParameters = ParseSortedQueryParameters(query);
        // Removing sig keeps it out of the recomputed hash, and a query without sig fails.
        if (!queryParameters.Remove(SignatureArgumentKey, out var actualSignature))
        {
            return false;
        }

        var expectedSignature = await GetSignature(queryParameters).ConfigureAwait(false);
        return expectedSignature == actualSignature;
    }

    private async Task<string> GetSignature(IDictionary<string, string> queryParameters)
    {
        var key = await GetSecretKey();
        ArgumentNullException.ThrowIfNull(key, nameof(key));
        using var hmac = new HMACSHA256(key);

        // The sorted pairs are rebuilt as "?a=1&b=2", so parameter order never changes the hash.
        var queryParametersString = QueryHelpers.AddQueryString(string.Empty, queryParameters);
        byte[] data = Encoding.UTF8.GetBytes(queryParametersString);

        return Convert.ToBase64String(hmac.ComputeHash(data));
    }

    private async Task<byte[]> GetSecretKey()
    {
        // The key is fetched only while no key is cached.
        _secretKey ??= await meshnetServiceClient.GetMachineSecretKey().ConfigureAwait(false);
        return _secretKey;
    }

    private static Dictionary<string, string> ParseSortedQueryParameters(string query)
    {
        // '+' is escaped first because ParseQuery would turn it into a space, which would change
        // base64 signatures. Parameters with empty values are dropped, and a repeated key keeps
        // only its first value.
        return QueryHelpers.ParseQuery(query.Replace("+", "%2B"))
            .Where(x => !string.IsNullOrEmpty(x.Value.FirstOrDefault()))
            .OrderBy(x => x.Key)
            .ToDictionary(x => x.Key, x => x.Value[0]);
    }
}
