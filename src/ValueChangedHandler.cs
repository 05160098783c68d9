public delegate void ValueChangedHandler(object sender, ValueChangedEventArgs e);
