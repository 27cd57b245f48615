ok:{username}
