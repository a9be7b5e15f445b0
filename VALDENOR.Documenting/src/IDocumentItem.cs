/*
 * Read-only view shared by document items: identity, name, category, creation time and serial
 * number, plus counts of child tasks and child groups.
 */
using System;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.Common;

namespace VALDENOR.Documenting
{
    public interface IDocumentItem
    {
        Guid ItemID { get; }

        string ItemName { get; }
        
        InstrumentCategory ItemCategory { get; }

        DateTime ItemCreationTime { get; }

        string ItemSN { get; }

        int ItemChildTaskCount { get; }

        int ItemChildGroupCount { get; }
    }
}
