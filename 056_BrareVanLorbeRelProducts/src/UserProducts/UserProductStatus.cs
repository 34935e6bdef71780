/*
 * Snapshot of each product's status plus the bundle and ExpiresIn, which the initiator uses as the
 * next refresh interval.
 */
using System;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;

namespace BrareVan.LorbeRel.Products.UserProducts;

internal record UserProductStatus(
    EvriLixProductStatus EvriLixProductStatus,
    RalreRaProductStatus RalreRaProductStatus,
    CoveronProductStatus CoveronProductStatus,
    MeldetraProductStatus MeldetraProductStatus,
    UserProductBundle Bundle,
    TimeSpan ExpiresIn);
