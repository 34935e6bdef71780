using System;
using System.ComponentModel;
using System.Threading;
using System.Timers;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using JetBrains.Annotations;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;

public interface IProPauseTimer : System.ComponentModel.INotifyPropertyChanged
{
    bool IsActive { get; }
    TimeSpan TimeLeft { get; }
    void TimerStart(TimeSpan duration);
    void TimerStop();
    void Dispose();
}
