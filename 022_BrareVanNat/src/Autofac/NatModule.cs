/*
 * Registers NatBuilder as one shared INatBuilder instance for any container that loads this
 * Autofac module.
 */
using Autofac;
using BrareVan.Nat.Interfaces;
using BrareVan.Nat.Mapping;
namespace BrareVan.Nat.Autofac;

public class NatModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<NatBuilder>().As<INatBuilder>().SingleInstance();
    }
}
