namespace LorbeRel.Core.Models.Geo;

public record Coordinates(double Latitude, double Longitude);
