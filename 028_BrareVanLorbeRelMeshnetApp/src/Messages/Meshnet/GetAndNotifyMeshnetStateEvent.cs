/*
 * Data-less IBaseEvent record; any two instances compare equal by value.
 */
namespace BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;

using BrareVan.Communication.InProcess;

internal record GetAndNotifyMeshnetStateEvent : IBaseEvent;
