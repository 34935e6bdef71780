/*
 * Wraps another IAuditCalculationsRepository. After each write it reads back every calculation,
 * orders them by Created and passes them with a dedicated table logger to the inherited
 * MakeAuditSnapshot. Reads go straight through to the inner repository with no extra step.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Audit.Common;
using BrareVan.LorbeRel.Audit.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Audit.Repository;

public class AuditCalculationsRepositoryDecorator : AuditRepositoryLogger, IAuditCalculationsRepository
{
    private readonly IAuditCalculationsRepository _auditCalculationsRepository;
    private readonly ILogger _auditCalculationsTableLog;

    public AuditCalculationsRepositoryDecorator(
        IAuditCalculationsRepository auditCalculationsRepository,
        ILoggerFactory loggerFactory)
    {
        _auditCalculationsRepository = auditCalculationsRepository;
        _auditCalculationsTableLog = loggerFactory.CreateLogger("AuditCalculationsTableLogger");
    }

    public void Create(AuditCalculation connectionEvent)
    {
        _auditCalculationsRepository.Create(connectionEvent);
        // The snapshot runs after the write, so it shows the table including the new row. Each
        // write therefore costs one extra full GetAll, and if the inner Create throws, no snapshot
        // is taken.
        MakeAuditSnapshot(_auditCalculationsRepository.GetAll().OrderBy(c => c.Created), _auditCalculationsTableLog);
    }

    public void Update(IEnumerable<AuditCalculation> calculationsToUpdate)
    {
        _auditCalculationsRepository.Update(calculationsToUpdate);
        MakeAuditSnapshot(_auditCalculationsRepository.GetAll().OrderBy(c => c.Created), _auditCalculationsTableLog);
    }

    public void Update(AuditCalculation calculationToUpdate)
    {
        _auditCalculationsRepository.Update(calculationToUpdate);
        MakeAuditSnapshot(_auditCalculationsRepository.GetAll().OrderBy(c => c.Created), _auditCalculationsTableLog);
    }

    public AuditCalculation[] GetAll()
    {
        return _auditCalculationsRepository.GetAll();
    }

    public AuditCalculation[] GetSince(DateTime since)
    {
        return _auditCalculationsRepository.GetSince(since);
    }
}
