/*
 * Tests whether a type is among the types a ServerInfoData reports for a set name, using the
 * type's equality operator.
 */
using BrareVan.ErrorDrain.Types;
using System;

namespace BrareVan.Communication.Pipes.Info;

public static class ServerInfoDataExtensions
{
    internal static bool ContainsTypeInSetName(this ServerInfoData info, string setName, TypeInformation typeInformation)
    {
        return Array.Exists(info.GetTypesOfSetName(setName), it => typeInformation == it);
    }
}
