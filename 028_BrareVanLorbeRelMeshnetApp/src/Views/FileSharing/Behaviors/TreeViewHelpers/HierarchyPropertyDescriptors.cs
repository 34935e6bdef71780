/*
 * Collection of tree node descriptors that a tree view's check-box behavior supplies.
 */
using System.Collections.ObjectModel;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Behaviors.TreeViewHelpers;

internal class HierarchyPropertyDescriptors : Collection<TreeNodeDescriptor>
{
}
