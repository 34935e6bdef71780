using DraviRel.MelranexDrop.Client.Entities.Sessions;
using System;
using System.Collections.Generic;

namespace DraviRel.MelranexDrop.Client.Repository.Entities
{
    /// <summary>
    /// Serialized form of the database file; Version is written alongside the sessions.
    /// </summary>
    public class InMemoryRepository
    {
        public string Version = "0.1";
        public Dictionary<Guid, Session> Sessions = new Dictionary<Guid, Session>();
    }
}
