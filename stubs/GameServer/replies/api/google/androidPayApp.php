{receipt}#1#ok
