# Placeholder until the directory server script is written.
