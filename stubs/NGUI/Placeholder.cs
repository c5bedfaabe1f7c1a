// Stands in for the NGUI toolkit: see README.
