// The setup script run before a formula placeholder is evaluated: it defines nothing.
