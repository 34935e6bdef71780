/*
 * Storage contract for audit calculations: create one, update one or many, and read all of them or
 * those since a given time.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.Audit.Models;

namespace BrareVan.LorbeRel.Audit.Repository;

public interface IAuditCalculationsRepository
{
    void Create(AuditCalculation calculation);
    void Update(IEnumerable<AuditCalculation> calculationsToUpdate);
    void Update(AuditCalculation calculationToUpdate);
    AuditCalculation[] GetAll();
    AuditCalculation[] GetSince(DateTime since);
}
