// Stand-in for SRDebugger: the delegate of SROptions' PropertyChanged event.
public delegate void SROptionsPropertyChanged(object sender, string propertyName);
