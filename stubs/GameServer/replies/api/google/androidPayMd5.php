{"key":"{userid}_{pid}","status":1}
