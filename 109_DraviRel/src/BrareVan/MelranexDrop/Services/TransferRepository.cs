/*
 * Keeps an in-memory map of transfer sessions keyed by transfer id, loaded at Start from every
 * transfer the manager service returns and emptied at Stop. Event handlers feed that map:
 * requested and queued events add sessions, most other events change an existing session through
 * TryUpdate, and a removal drops the session once its root has no children left. Initiated events
 * wait in a second map until the queued event with the same id arrives, because the queued event
 * is the one that creates the session.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.MelranexDropWrap;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;
using BrareVan.MelranexDrop.Utilities;

namespace BrareVan.MelranexDrop.Services
{
	internal class TransferRepository : ITransferRepository
	{
		private readonly IMelranexDropManagerService _melranexDrop;

		private readonly ConcurrentDictionary<Guid, Session> _sessions = new ConcurrentDictionary<Guid, Session>();

		/// <summary>
		/// Holds initiated events until OnQueued reads and removes them; it takes the peer, source
		/// and file paths from them.
		/// </summary>
		private readonly ConcurrentDictionary<Guid, TransferInitiatedEvent> _initiated = new ConcurrentDictionary<Guid, TransferInitiatedEvent>();

		public TransferRepository(IMelranexDropManagerService melranexDrop)
		{
			_melranexDrop = melranexDrop;
		}

		public async Task Start()
		{
			// Clearing first means a second Start reloads the map instead of mixing old sessions
			// with reloaded ones.
			_sessions.Clear();
			// DateTime.MinValue asks for the full history, not only recent transfers.
			uniffi.dalrofen.TransferInfo[] transferInfos = await _melranexDrop.GetTransfersSinceAsync(DateTime.MinValue);
			foreach (uniffi.dalrofen.TransferInfo transferInfo in transferInfos)
			{
				Session session = transferInfo.IntoSession();
				session.UseChildrenState();
				SessionUtilities.RefreshSessionSizes(session);
				// TryAdd keeps the first session if two transfer infos map to the same id.
				_sessions.TryAdd(transferInfo.id.StringToGuid(), session);
			}
		}

		public Task Stop()
		{
			_sessions.Clear();
			return Task.CompletedTask;
		}

		public Session Find(Guid id)
		{
			if (!_sessions.TryGetValue(id, out var value))
			{
				return null;
			}
			return value;
		}

		public IEnumerable<Session> GetAll()
		{
			// ConcurrentDictionary.Values returns a copy made at call time, so sessions added
			// afterwards are not in it.
			return _sessions.Values;
		}

		public void OnInitiated(TransferInitiatedEvent @event)
		{
			// A repeated initiated event for the same id is ignored; the first one stays.
			_initiated.TryAdd(@event.TransferId, @event);
		}

		public void OnRequested(TransferRequestedEvent @event)
		{
			Session value = @event.ToSession();
			_sessions.TryAdd(@event.TransferId, value);
		}

		public void OnQueued(TransferQueuedEvent @event)
		{
			// A queued event with no stored initiated event for its id adds no session.
			if (!_initiated.TryGetValue(@event.TransferId, out var value))
			{
				return;
			}
			string fullPath = value.Files.First().FullFilePath;
			// For a single path that is an existing directory, such as /home/u/photos, the root
			// becomes its parent /home/u (or empty if there is none); otherwise it is the
			// directory of the first file, such as /home/u from /home/u/a.txt.
			string directoryPath = ((value.Files.Length != 1 || !Directory.Exists(fullPath)) ? Path.GetDirectoryName(fullPath) : (Directory.GetParent(fullPath)?.FullName ?? string.Empty));
			Session session = @event.ToSession();
			session.Root.FullPath = directoryPath.PathToSlashes();
			session.Root.UpdateFullPath();
			session.Root.FileName = value.Peer;
			session.StartSource = value.Source;
			// The initiated entry is removed here, so a second queued event for the same id finds
			// nothing and adds no session.
			_initiated.TryRemove(@event.TransferId, out var _);
			_sessions.TryAdd(@event.TransferId, session);
		}

		public void OnThrottled(TransferThrottledEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnStarted(TransferStartedEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnProgress(TransferProgressEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnPaused(TransferPausedEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnFinished(TransferFinishedEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnRemoved(TransferRemovedEvent @event)
		{
			if (_sessions.TryGetValue(@event.TransferId, out var session))
			{
				session.Apply(@event);
				// If the removal leaves the root with no children, the whole session is dropped;
				// otherwise it stays with its remaining children.
				if (!session.Root.Children.Any())
				{
					_sessions.TryRemove(@event.TransferId, out var _);
				}
				else
				{
					_sessions.TryUpdate(@event.TransferId, session, session);
				}
			}
		}

		/// <summary>
		/// This and the other handlers taking TransferFinishedEvent all call the same Apply
		/// overload, so they change the session in the same way.
		/// </summary>
		public void OnFileDownloaded(TransferFinishedEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnFileUploaded(TransferFinishedEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnFileFailed(TransferFinishedEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnVerifyChecksumFinished(VerifyChecksumFinishedEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnVerifyChecksumProgress(VerifyChecksumProgressEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnVerifyChecksumStarted(VerifyChecksumStartedEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnFinalizeChecksumFinished(FinalizeChecksumFinishedEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnFinalizeChecksumProgress(FinalizeChecksumProgressEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnFinalizeChecksumStarted(FinalizeChecksumStartedEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnTransferFailed(TransferFinishedEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnFilePending(FilePendingEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		public void OnFileRejected(TransferFinishedEvent @event)
		{
			TryUpdate(@event.TransferId, delegate(Session session)
			{
				session.Apply(@event);
			});
		}

		/// <summary>
		/// Events for ids not in the map are ignored.
		/// </summary>
		private void TryUpdate(Guid id, Action<Session> action)
		{
			if (_sessions.TryGetValue(id, out var session))
			{
				action(session);
				// The session was changed in place, so the same instance is passed as both the new
				// and the comparison value.
				_sessions.TryUpdate(id, session, session);
			}
		}
	}
}
