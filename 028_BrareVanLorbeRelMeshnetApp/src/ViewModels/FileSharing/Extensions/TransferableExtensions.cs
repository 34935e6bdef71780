/*
 * Turns Melranex drop sessions into trees of TransferableItemModel for file sharing views and
 * keeps those trees in step with later session data. ToTransfers recurses through the session's
 * nodes, creating each item with a link to its parent and then copying progress fields through
 * Update(SessionNode). The Update overloads match child items to nodes by id, refresh them, and
 * drop items whose node is gone. Remove deletes one item by id anywhere in the tree and recomputes
 * totals from the files that remain.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using RalsaFen.Controls.Collections;
using BrareVan.MelranexDrop.Utilities;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Extensions;

/// <summary>
/// Extensions to transform melranex drop sessions to meshnet file sharing items
/// </summary>
internal static class TransferableExtensions
{
    public static TransferableItemModel[] ToTransfers(this Session session, MeshnetDeviceModel device)
    {
        // Top-level items get a null parent, and the root node itself never becomes an item.
        return session.Root.Children.ToTransferableNodes(session, null, device).ToArray();
    }

    private static IEnumerable<TransferableItemModel> ToTransferableNodes(
        this IEnumerable<SessionNode> nodes,
        Session session,
        TransferableItemModel parent,
        MeshnetDeviceModel device)
    {
        return nodes.Select(x => x.ToTransfer(session, parent, device));
    }

    private static TransferableItemModel ToTransfer(
        this SessionNode node,
        Session session,
        TransferableItemModel parent,
        MeshnetDeviceModel device)
    {
        // The email and name produced here come from the device and the session peer, so every
        // item of a session receives the same pair.
        MeshnetViewHelpers.SplitMagicDnsToEmailAndMelranexNameFromDevice(
            device.Device,
            session.Peer,
            out var email,
            out var melranexName);
        // Any node without children is classed as a file; a node with children is a folder.
        var itemType = node.Children.Length == 0
            ? ItemType.File
            : ItemType.Folder;

        // A file counts as 1, and a folder counts whatever GetLeafsOf yields for each of its
        // children.
        var count = itemType == ItemType.File
            ? 1
            : node.Children
                .SelectMany(x =>
                    x.GetLeafsOf(ite => ite.Children))
                .Count();

        // Rejected nodes start unchecked and disabled, so they cannot be selected.
        var item = new TransferableItemModel(
            parent,
            session.SessionId,
            node.FileName,
            node.Id,
            node.FullPath,
            itemType,
            session.Direction,
            email,
            melranexName)
        {
            CreatedAt = session.CreatedTime.ToLocalTime(),
            Peer = session.Peer,
            FilesCount = count,
            Device = device,
            IsChecked = node.State != SessionNodeStatus.Rejected,
            IsEnabled = node.State != SessionNodeStatus.Rejected,
        };

        // The item's children are still empty at this point, so Update only copies this node's
        // fields; the children are built on the next line.
        item.Update(node);

        // The new item is passed as the parent, which drives the recursion through
        // ToTransferableNodes.
        item.Children.AddRange(ToTransferableNodes(node.Children, session, item, device));

        return item;
    }

    public static SessionNode FindChild(
        this SessionNode node,
        string id)
    {
        // Searches only direct children, returns null when none matches, and throws if two
        // children share the id.
        return node.Children.SingleOrDefault(sc => id == sc.Id);
    }

    public static TransferableItemModel Update(this TransferableItemModel itemToUpdate, Session session)
    {
        // Looks only among the root's direct children and throws unless exactly one of them has
        // the item's FileId.
        var node = session.Root.Children.Single(x => x.Id == itemToUpdate.FileId);

        itemToUpdate.Update(node);

        return itemToUpdate;
    }

    public static TransferableItemModel Update(this TransferableItemModel itemToUpdate, SessionNode session)
    {
        itemToUpdate.Size = session.Size;
        itemToUpdate.Transferred = session.Downloaded;
        itemToUpdate.TransferStatus = session.State;
        itemToUpdate.ProgressState = session.ProgressState;
        itemToUpdate.ErrorStatus = session.ErrorId;

        // Rejection only clears the flags; a node that leaves the rejected state does not
        // re-enable the item here.
        if (session.State == SessionNodeStatus.Rejected)
        {
            itemToUpdate.IsChecked = itemToUpdate.IsEnabled = false;
        }

        // The loop runs over a copy because children without a matching node are removed from the
        // collection inside it.
        foreach (var item in itemToUpdate.Children.ToArray())
        {
            var node = session.FindChild(item.FileId);
            if (node == null)
            {
                itemToUpdate.Children.Remove(item);
            }
            else
            {
                item.Update(node);
            }
                
        }

        return itemToUpdate;
    }

    public static bool Remove(this TransferableItemModel itemToUpdate, string id)
    {
        var deleted = false;
        // At most one item is removed, because the loop breaks after the first deletion, whether
        // that is a direct child or a match found deeper.
        foreach (var item in itemToUpdate.Children)
        {
            if (item.FileId != id)
            {
                deleted = item.Remove(id);
                if (deleted)
                {
                    // A child left with no children after the nested removal is removed as well.
                    if (item.Children.Count == 0)
                    {
                        itemToUpdate.Children.Remove(item);
                    }
                    break;
                }
            }
            else
            {
                itemToUpdate.Children.Remove(item);
                deleted = true;
                break;
            }
        }

        // Totals come from the File items that remain. For example, two remaining files of 10 and
        // 30 bytes give FilesCount 2 and Size 40.
        if (deleted)
        {
            var files = itemToUpdate.Children
                .SelectMany(x => x.GetLeafsOf(ite => ite.Children))
                .Where(x => x.ItemType == ItemType.File)
                .ToList();
            itemToUpdate.FilesCount = files.Count;
            itemToUpdate.Size = files.Sum(x => x.Size);
            itemToUpdate.Transferred = files.Sum(x => x.Transferred);
        }

        return deleted;
    }
}
