// Stands in for third-party SDKs (one folder each): see README.
