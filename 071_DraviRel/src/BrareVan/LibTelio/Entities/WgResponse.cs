/*
 * Abstract base for replies to a UAPI command: an errno and the interface state.
 */
namespace BrareVan.LibTelio.Entities;

public abstract record WgResponse(
    int Errno,
    WgInterface Interface);
